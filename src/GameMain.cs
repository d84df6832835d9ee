using UnityEngine;

/// <summary>
/// Lives across scene loads: the selected world and level, the saved LevelData of every level and
/// the SoundManager on its object. Level scenes are named "Level" + world + "-" + level.
/// </summary>
public class GameMain : MonoBehaviour {
	
	public const int WORLDS = 4;
	
	private static GameMain _instance;
	public static GameMain Instance { get { return _instance; } }
	
	[SerializeField]
	private int _levelsPerWorld = 24;
	[SerializeField]
	private AudioClip _menuBGM;
	
	private SoundManager _sound;
	private int _selectedWorld = 1;
	private int _selectedLevel = 1;
	
	public SoundManager Sound {
		get {
			return _sound;
		}
	}
	
	void Awake () {
		// The first scene is loaded again on the way back to the world menu; the kept instance wins.
		if ( _instance != null ) {
			Destroy (gameObject);
			return;
		}
		
		_instance = this;
		_sound = GetComponent<SoundManager> ();
		DontDestroyOnLoad (gameObject);
	}
	
	void Start () {
		playMenuBGM ();
	}
	
	public int getSelectedWorld () {
		return _selectedWorld;
	}
	
	public int getSelectedLevel () {
		return _selectedLevel;
	}
	
	public void gotoWorld (int world) {
		_selectedWorld = world;
		Application.LoadLevel ("MenuLevels");
	}
	
	public void gotoLevel (int world, int level) {
		_selectedWorld = world;
		_selectedLevel = level;
		Application.LoadLevel ("Level" + world + "-" + level);
	}
	
	public LevelData getLevelData (int world, int level) {
		string key = "Level" + world + "-" + level;
		
		LevelData data = new LevelData ();
		data.World = world;
		data.Level = level;
		// Only the very first level is open before anything is saved.
		data.Locked = PlayerPrefs.GetInt (key + "Locked", world == 1 && level == 1 ? 0 : 1) == 1;
		data.BestScore = PlayerPrefs.GetInt (key + "BestScore");
		data.Stars = PlayerPrefs.GetInt (key + "Stars");
		return data;
	}
	
	/// <summary>
	/// The level after the selected one, going on to the next world after a world's last level;
	/// null after the last level of the last world.
	/// </summary>
	public LevelData getNextLevelData () {
		if ( _selectedLevel < _levelsPerWorld )
			return getLevelData (_selectedWorld, _selectedLevel + 1);
		if ( _selectedWorld < WORLDS )
			return getLevelData (_selectedWorld + 1, 1);
		return null;
	}
	
	/// <summary>
	/// Keeps the best score and stars of the selected level and unlocks the next one.
	/// </summary>
	public void saveLevelWon (int score, int stars) {
		LevelData data = getLevelData (_selectedWorld, _selectedLevel);
		data.BestScore = Mathf.Max (data.BestScore, score);
		data.Stars = Mathf.Max (data.Stars, stars);
		saveLevelData (data);
		
		LevelData next = getNextLevelData ();
		if ( next != null ) {
			next.Locked = false;
			saveLevelData (next);
		}
		PlayerPrefs.Save ();
	}
	
	private void saveLevelData (LevelData data) {
		string key = "Level" + data.World + "-" + data.Level;
		PlayerPrefs.SetInt (key + "Locked", data.Locked ? 1 : 0);
		PlayerPrefs.SetInt (key + "BestScore", data.BestScore);
		PlayerPrefs.SetInt (key + "Stars", data.Stars);
	}
	
	public void playMenuBGM () {
		if ( _menuBGM != null )
			_sound.playSound (_menuBGM, 1, true);
	}
}
