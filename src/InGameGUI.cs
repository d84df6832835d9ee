/*
 * Runs the in-game HUD as a singleton MonoBehaviour: Start wires every button to a click handler,
 * and the rest switches the HUD between play, pause menu, store, tutorials, the powerup panel and
 * the win or lose screens. The pause, store and tutorial paths share TimeBefore, which holds
 * Time.timeScale while the game is frozen: each freezing path saves the scale only when TimeBefore
 * is 0, and each restoring path writes it back and clears it to 0. Powerup clicks try
 * Powerup.Instance first and fall back to buying one ticket through Market.Store. Win and lose
 * only show the result tiles; the final buttons appear when BxAds reports the matching ad closed
 * through the IBXListener callbacks.
 */
using UnityEngine;

public class InGameGUI : MonoBehaviour, IBXListener
{
		/// <summary>
		/// Set in Awake, so the last instance to wake is the one returned; nothing in this class
		/// clears it again.
		/// </summary>
		private static InGameGUI _instance = null;
		public static InGameGUI Instance { get { return _instance; } }

		[SerializeField] private Button _pause;
		[SerializeField] private Button _store;
		[SerializeField] private Button _closeStore;
		[SerializeField] private Button _retryInGame;
		[SerializeField] private Button _continue;
		[SerializeField] private ButtonSwitch _sound;
		[SerializeField] private Button _levelSelect;
		[SerializeField] private Button _retry;
		[SerializeField] private GameObject _background;
		[SerializeField] private GameObject _pauseTile;
		[SerializeField] private GameObject _winTile;
		[SerializeField] private GameObject _loseTile;
		[SerializeField] private GameObject _finishScoreTile;

		[SerializeField] private Button _nextLevel;

		[SerializeField] private GameObject star1_ON;
		[SerializeField] private GameObject star2_ON;
		[SerializeField] private GameObject star3_ON;
		[SerializeField] private GameObject star1_OFF;
		[SerializeField] private GameObject star2_OFF;
		[SerializeField] private GameObject star3_OFF;
		[SerializeField] private TextMesh _finishScore;

		[SerializeField] private Button _powerupsButton;
		[SerializeField] private ButtonCounter _pwpCloneButton;
		[SerializeField] private ButtonCounter _pwpExtraCatButton;		
		[SerializeField] private ButtonCounter _pwpFatsButton;
		[SerializeField] private ButtonCounter _pwpAirstrikeButton;
		[SerializeField] private GameObject _bgPWP;
		[SerializeField] private GameObject _bgBtn;
		[SerializeField] private GameObject _scoreTile;
		[SerializeField] private GameObject _score;

		[SerializeField] private AudioClip _sndPWPExtraCat;
		[SerializeField] private AudioClip _sndPWPFats;
		[SerializeField] private AudioClip _sndPWPAirstrike;

		[SerializeField] private GameObject blackBackground;

		/// <summary>
		/// Saved Time.timeScale, with 0 meaning nothing is saved. Because it is only saved when 0,
		/// a second freeze such as pausing during a tutorial keeps the first real scale rather than
		/// saving the frozen 0.
		/// </summary>
		private float TimeBefore;

		/// <summary>
		/// True from the first airstrike click until that same button is clicked again to cancel or
		/// throwAirstrike runs.
		/// </summary>
		public bool _pwpAirstrikeSelected = false;
		private StoreGUIHandler _storeGUIHandler;
		private TutorialGUIHandler _tutorialGUIHandler;

		/// <summary>
		/// These flags are public and also read by other methods here to choose branches; the three
		/// tutorial flags stay true after the tutorial window closes, until the player actually
		/// uses that powerup.
		/// </summary>
		public bool _paused = false;
		public bool _showingStore = false;
		public bool _showingPowerups = false;
		public bool _showingTutorialExtraCat = false;
		public bool _showingTutorialAirstrike = false;
		public bool _showingTutorialFat = false;

    private void Awake()
    {
			_instance = this;

			// Starts with no saved scale so the first freeze records the real one.
			TimeBefore = 0f;
		}

    // Use this for initialization
    void Start ()
    {				
			_pause.Click += PauseClick;
			_continue.Click += ContinueClick;
			// The close button inside the store and the HUD store button share one handler, so
			// both just toggle the store; the two retry buttons likewise share RetryClick.
			_closeStore.Click += ShopClick;
			_store.Click += ShopClick;
			_retryInGame.Click += RetryClick;
			_levelSelect.Click += LevelSelectClick;
			_retry.Click += RetryClick;
			_nextLevel.Click += NextLevelClick;
			_sound.setClick(SoundClick);
			// The sound switch starts matching the listener state and stays hidden until the pause
			// menu shows it; Update keeps it in step with the volume afterwards.
			_sound.toggleValue(!AudioListener.pause);
			_sound.gameObject.SetActive(false);
        
			_powerupsButton.setClick(PowerupsClick);
			_pwpExtraCatButton.setClick(PWPExtraCatClick);
			_pwpFatsButton.setClick(PWPFatsClick);
			_pwpAirstrikeButton.setClick(PWPAirstrikeClick);

			// Counters are read from store tickets only when a store exists; otherwise they keep
			// whatever value the ButtonCounter starts with.
			if(Market.Store.Instance != null)
			{
				Market.Ticket ticket = StoreHelper.getExtraCatTicket();
				_pwpExtraCatButton.Number = (int) ticket.Quantity;
			
				ticket = StoreHelper.getFatsTicket();
				_pwpFatsButton.Number = (int) ticket.Quantity;
			
				ticket = StoreHelper.getAirstrikeTicket();
				_pwpAirstrikeButton.Number = (int) ticket.Quantity;
			}

			// Both handlers are optional components on this same GameObject; without a
			// StoreGUIHandler, ShopClick does nothing.
			_storeGUIHandler = gameObject.GetComponent<StoreGUIHandler> ();
			if (_storeGUIHandler != null)
			{
				_storeGUIHandler.setOnSuccess (StoreTransactionSuccess);
				_storeGUIHandler.setOnFail (StoreTransactionFail);
			}
			
			_tutorialGUIHandler = gameObject.GetComponent<TutorialGUIHandler> ();
			if (_tutorialGUIHandler != null) 
			{
				_tutorialGUIHandler.setOnCloseTutorial(TutorialClose);
			}

			// Collapses the powerup panel to zero width so it starts closed; togglePowerups later
			// tweens x between 0 and 1, and the three powerup buttons start hidden to match.
			Vector3 scaleXZero = Vector3.zero;
			scaleXZero.Set(0, _bgPWP.transform.localScale.y, _bgPWP.transform.localScale.z);
			_bgPWP.transform.localScale = scaleXZero;
			_pwpExtraCatButton.SetActive(false);
			_pwpFatsButton.SetActive(false);
			_pwpAirstrikeButton.SetActive(false);

			// Registers for the ad callbacks at the bottom of this class; OnDestroy removes the
			// listener again.
			BxAds.GetInstance().AddListener(this);
		}

		public void OnDestroy()
		{
			BxAds.GetInstance().RemoveListener(this);
		}

		/// <summary>
		/// A null from Ammo is treated as "none left" and turns the click into a purchase of one
		/// ticket; otherwise the powerup is used and the counter re-read.
		/// </summary>
		public void PWPExtraCatClick(Button button, Vector3 pointer)
		{
			_pwpExtraCatButton.toggleButton(false);

			PwpAmmo ammo = Powerup.Instance.Ammo();
			if(ammo != null)
			{
				_pwpExtraCatButton.audio.Play();

				if(Market.Store.Instance != null)
				{					
					Market.Ticket ticket = StoreHelper.getExtraCatTicket();
					_pwpExtraCatButton.Number = (int) ticket.Quantity;
				}

				// Using the powerup ends its tutorial: the pointer is hidden and every HUD button
				// locked by the tutorial is enabled again.
				if(_showingTutorialExtraCat)
				{
					_showingTutorialExtraCat = false;
					_tutorialGUIHandler.Pointer.gameObject.SetActive(false);

					_pause._Enabled = true;
					_store._Enabled = true;
					_retryInGame._Enabled = true;
					_powerupsButton._Enabled = true;
					_pwpExtraCatButton._Enabled = true;
					_pwpAirstrikeButton._Enabled = true;
					_pwpFatsButton._Enabled = true;
				}
			}
			else
			{
				// The purchase is one unit of the matching ticket; success refreshes all three
				// counters, failure changes nothing.
				_store.audio.Play();

				Market.Ticket ticket = StoreHelper.getExtraCatTicket();
				Market.TransactionIAP t = new Market.TransactionIAP(ticket, 1, false);
				t.Success += new Market.TransactionHandler(StoreTransactionSuccess);
				t.Fail += new Market.TransactionHandler(StoreTransactionFail);
				Market.Store.Instance.Buy(t);
			}
		}

		/// <summary>
		/// Unlike extra cat, the sound plays before the outcome is known, and when there is no next
		/// character the click does nothing else.
		/// </summary>
		public void PWPFatsClick(Button button, Vector3 pointer)
		{
			_pwpFatsButton.toggleButton(false);
			_pwpFatsButton.audio.Play();

			Character nextCharacter = InGame.Instance.getNextCharacter();
			if(nextCharacter != null)
			{
				PwpFat fat = Powerup.Instance.Fat(nextCharacter);
				if(fat != null)
				{
					if(_sndPWPFats != null)
						GameMain.Instance.Sound.playSound(_sndPWPFats, 1, false);

					if(Market.Store.Instance != null)
					{					
						Market.Ticket ticket = StoreHelper.getFatsTicket();
						_pwpFatsButton.Number = (int) ticket.Quantity;
					}

					if(_showingTutorialFat)
					{
						_showingTutorialFat = false;
						_tutorialGUIHandler.Pointer.gameObject.SetActive(false);
						
						_pause._Enabled = true;
						_store._Enabled = true;
						_retryInGame._Enabled = true;
						_powerupsButton._Enabled = true;
						_pwpExtraCatButton._Enabled = true;
						_pwpAirstrikeButton._Enabled = true;
						_pwpFatsButton._Enabled = true;
					}
				}
				else
				{
					_store.audio.Play();
					
					Market.Ticket ticket = StoreHelper.getFatsTicket();
					Market.TransactionIAP t = new Market.TransactionIAP(ticket, 1, false);
					t.Success += new Market.TransactionHandler(StoreTransactionSuccess);
					t.Fail += new Market.TransactionHandler(StoreTransactionFail);
					Market.Store.Instance.Buy(t);
				}
			}
		}

		/// <summary>
		/// Works in two clicks: the first hands the PwpAirstrike to InGame and locks the other HUD
		/// buttons, leaving this button enabled so a second click can cancel. The strike itself
		/// completes through throwAirstrike.
		/// </summary>
		public void PWPAirstrikeClick(Button button, Vector3 pointer)
		{
			if(!_pwpAirstrikeSelected)
			{
				PwpAirstrike airstrike = Powerup.Instance.Airstrike();
				if(airstrike != null)
				{
					_pwpAirstrikeButton.audio.Play();

					_pwpAirstrikeSelected = true;
					
					InGame.Instance._pwpAirstrike = airstrike;
					
					_pause._Enabled = false;
					_store._Enabled = false;
					_retryInGame._Enabled = false;
					_powerupsButton._Enabled = false;
					_pwpExtraCatButton._Enabled = false;
					_pwpFatsButton._Enabled = false;

					// The airstrike tutorial swaps the pointer for an aim marker and pans the
					// camera to the obstacles; its flag stays set until throwAirstrike.
					if(_showingTutorialAirstrike)
					{
						_tutorialGUIHandler.Pointer.gameObject.SetActive(false);
						_tutorialGUIHandler.AirstrikePoint.SetActive(true);
						InGame.Instance.panCameraToObstaclesPosition();
					}
				}
				else
				{
					_store.audio.Play();

					Market.Ticket ticket = StoreHelper.getAirstrikeTicket();
					Market.TransactionIAP t = new Market.TransactionIAP(ticket, 1, false);
					t.Success += new Market.TransactionHandler(StoreTransactionSuccess);
					t.Fail += new Market.TransactionHandler(StoreTransactionFail);
					Market.Store.Instance.Buy(t);

					_pwpAirstrikeButton.toggleButton(false);
				}
			}
			else
			{
				// Cancel branch: drops the pending strike from InGame and unlocks the buttons
				// locked on selection.
				_store.audio.Play();

				_pwpAirstrikeSelected = false;
				
				InGame.Instance._pwpAirstrike.Cancel();
				InGame.Instance._pwpAirstrike = null;
				
				_pwpAirstrikeButton.toggleButton(false);
				
				_pause._Enabled = true;
				_store._Enabled = true;
				_retryInGame._Enabled = true;
				_powerupsButton._Enabled = true;
				_pwpExtraCatButton._Enabled = true;
				_pwpFatsButton._Enabled = true;
			}
		}

		/// <summary>
		/// Ends an airstrike selection once the strike is thrown: clears the selection, re-reads
		/// the count, ends the airstrike tutorial and unlocks the buttons locked when it was
		/// selected.
		/// </summary>
		public void throwAirstrike()
		{
			_pwpAirstrikeButton.toggleButton(false);
			
			if(GameMain.Instance != null && _sndPWPAirstrike != null)
				GameMain.Instance.Sound.playSound(_sndPWPAirstrike, 1, false);

			_pwpAirstrikeSelected = false;
			
			if(Market.Store.Instance != null)
			{					
				Market.Ticket ticket = StoreHelper.getAirstrikeTicket();
				_pwpAirstrikeButton.Number = (int) ticket.Quantity;
			}
			
			if(_showingTutorialAirstrike)
			{
				_showingTutorialAirstrike = false;
				_tutorialGUIHandler.AirstrikePoint.SetActive(false);
			}
			
			_pause._Enabled = true;
			_store._Enabled = true;
			_retryInGame._Enabled = true;
			_powerupsButton._Enabled = true;
			_pwpExtraCatButton._Enabled = true;
			_pwpFatsButton._Enabled = true;
		}

   	/// <summary>
   	/// An open store is closed first. Otherwise the HUD is shown and pause toggled, so back resumes
   	/// a paused game, while in play togglePause hides the buttons again and pauses.
   	/// </summary>
   	public void onBack()
  	{
			if(_showingStore)
			{
				toggleStore();
			}
			else
			{
      	blackBackground.SetActive(false);
		    showIngameButtons ();
        togglePause ();
      }
    }

    /// <summary>
    /// Closing hides the three buttons at once and then shrinks the panel; opening grows it and
    /// shows the buttons only in togglePowerupsEnd once the tween completes, so they never sit on a
    /// half-grown panel. Both tweens share one name.
    /// </summary>
    public void togglePowerups()
    {		
			if(_showingPowerups)
			{
				_showingPowerups = false;
				_pwpExtraCatButton.SetActive(false);
				_pwpAirstrikeButton.SetActive(false);
				_pwpFatsButton.SetActive(false);
				iTween.ScaleTo(_bgPWP, iTween.Hash
				               (
					"name", "powerupsScale",
					"x", 0.0f,
					"speed", 3.0f,
					"easetype", iTween.EaseType.easeOutQuad
					));
			}
			else
			{
				_showingPowerups = true;
				iTween.ScaleTo(_bgPWP, iTween.Hash
				               (
					"name", "powerupsScale",
					"x", 1.0f,
					"speed", 3.0f,
					"easetype", iTween.EaseType.easeInQuad,
					"oncomplete", "togglePowerupsEnd", 
					"oncompletetarget", this.gameObject
					));
			}
		}

		/// <summary>
		/// Also called directly by TutorialClose after it snaps the panel open. During a powerup
		/// tutorial it locks the main powerups button and moves the pointer to the powerup the
		/// tutorial is about.
		/// </summary>
		public void togglePowerupsEnd()
		{
			_pwpExtraCatButton.SetActive(true);
			_pwpAirstrikeButton.SetActive(true);
			_pwpFatsButton.SetActive(true);

			if(_showingTutorialExtraCat)
			{
				_powerupsButton._Enabled = false;
				_pwpExtraCatButton._Enabled = true;
				pointTutorialToButton(_pwpExtraCatButton);
			}
			else if(_showingTutorialAirstrike)
			{
				_powerupsButton._Enabled = false;
				_pwpAirstrikeButton._Enabled = true;
				pointTutorialToButton(_pwpAirstrikeButton);
			}
			else if(_showingTutorialFat)
			{
				_powerupsButton._Enabled = false;
				_pwpFatsButton._Enabled = true;
				pointTutorialToButton(_pwpFatsButton);
			}
		}

    public void PowerupsClick(Button button, Vector3 pointer) {
				_powerupsButton.audio.Play ();
				togglePowerups();
    }

    /// <summary>
    /// Pausing also hides the HUD and darkens the screen; resuming only calls resumeGame, so
    /// ContinueClick and onBack restore those themselves.
    /// </summary>
    public void togglePause()
    {
        if (!_paused)
        {
					hideIngameButtons ();
					blackBackground.SetActive(true);
					pauseGame ();
        }
        else
        {
            resumeGame ();
        }
    }

    /// <summary>
    /// The pause button is left enabled here, unlike the others; pause and store each notify the ad
    /// service that play has stopped.
    /// </summary>
    public void pauseGame()
    {
			_paused = true;

			if (TimeBefore == 0)
			{
				TimeBefore = Time.timeScale;
			}
			
			Time.timeScale = 0;
			_store._Enabled = false;
			_retryInGame._Enabled = false;		
			_powerupsButton._Enabled = false;
			_pwpExtraCatButton._Enabled = false;
			_pwpAirstrikeButton._Enabled = false;
			_pwpFatsButton._Enabled = false;
			_continue.gameObject.SetActive(true);
			_sound.gameObject.SetActive(true);
			_levelSelect.gameObject.SetActive(true);
			_retry.gameObject.SetActive(true);
			_background.gameObject.SetActive(true);
			_pauseTile.gameObject.SetActive(true);
			
			if(BxAds.GetInstance() != null)
			{
				BxAds.GetInstance().ExitGame();
			}
    }

    /// <summary>
    /// Restores whatever TimeBefore holds and clears it, then hides the pause menu and unlocks
    /// every HUD button.
    /// </summary>
    public void resumeGame()
    {
			_paused = false;
			
			Time.timeScale = TimeBefore;
			TimeBefore = 0;
			
			_continue.gameObject.SetActive(false);
			_sound.gameObject.SetActive(false);
			_levelSelect.gameObject.SetActive(false);
			_retry.gameObject.SetActive(false);
			_background.gameObject.SetActive(false);
			_pauseTile.gameObject.SetActive(false);
			_store._Enabled = true;
			_retryInGame._Enabled = true;		
			_powerupsButton._Enabled = true;
			_pwpExtraCatButton._Enabled = true;
			_pwpAirstrikeButton._Enabled = true;
			_pwpFatsButton._Enabled = true;
			
			if(BxAds.GetInstance() != null)
			{
				BxAds.GetInstance().EnterGame();
			}
    }

		/// <summary>
		/// Same as resumeGame except time is left alone, so a tutorial's freeze and its saved scale
		/// stay in place; Update calls it when a tutorial is showing while the pause menu is up.
		/// </summary>
		public void incorrectPause()
		{		
			_paused = false;
			_continue.gameObject.SetActive(false);
			_sound.gameObject.SetActive(false);
			_levelSelect.gameObject.SetActive(false);
			_retry.gameObject.SetActive(false);
			_background.gameObject.SetActive(false);
			_pauseTile.gameObject.SetActive(false);
			_store._Enabled = true;
			_retryInGame._Enabled = true;		
			_powerupsButton._Enabled = true;
			_pwpExtraCatButton._Enabled = true;
			_pwpAirstrikeButton._Enabled = true;
			_pwpFatsButton._Enabled = true;
			
			if(BxAds.GetInstance() != null)
			{
				BxAds.GetInstance().EnterGame();
			}
		}
	
    public void PauseClick (Button button, Vector3 pointer)
    {
			// Pausing is ignored while any tutorial, including a pending powerup tutorial, is
			// active.
			if (!getShowingTutorial ())
			{
				_pause.audio.Play();
				togglePause ();
			}
    }

    public void ContinueClick(Button button, Vector3 pointer)
    {
        _pause.audio.Play();
				blackBackground.SetActive(false);
				showIngameButtons ();
        resumeGame ();
    }

    /// <summary>
    /// The next-level button is only shown by showWinScreen when a next level exists.
    /// </summary>
    public void NextLevelClick(Button button, Vector3 pointer)
    {
		_nextLevel.audio.Play();
		LevelData nextLevelData = GameMain.Instance.getNextLevelData();
		GameMain.Instance.gotoLevel(nextLevelData.World, nextLevelData.Level);
    }

    public void ShopClick(Button button, Vector3 pointer)
    {
			_pause.audio.Play();
			if(_storeGUIHandler != null)
			{
				toggleStore();
			}
    }

    /// <summary>
    /// Swaps the pressed and normal visuals and flips the volume between 0 and 1; any nonzero
    /// volume, such as 0.5, counts as on and goes to 0. The cast expects the clicked button to be a
    /// ButtonExtended.
    /// </summary>
    public void SoundClick(Button button, Vector3 pointer)
    {
        _sound.audio.Play();

        ButtonExtended b = (ButtonExtended)button;
			
        GameObject aux = b._Normal;
        b._Normal = b._Pressedd;
        b._Pressedd = aux;
        
        if (AudioListener.volume != 0)
        {
            AudioListener.volume = 0;
            _sound.toggleValue(false);
        }
        else
        {
            AudioListener.volume = 1;
            _sound.toggleValue(true);
        }

    }

    /// <summary>
    /// Powerup buttons are hidden by disabling objects and the panel sprite, not by tweening, so
    /// the panel's scale is kept. Because _bgPWP.activeSelf is also checked, this runs whenever
    /// that object is active, and _showingPowerups is forced true so showIngameButtons will restore
    /// and retoggle it.
    /// </summary>
    public void hideIngameButtons()
    {
		_store.gameObject.SetActive(false);
		_pause.gameObject.SetActive(false);
		_retryInGame.gameObject.SetActive(false);
		_powerupsButton.gameObject.SetActive(false);
		_score.SetActive(false);
		_scoreTile.SetActive(false);		
		_powerupsButton.gameObject.SetActive(false);
		_bgBtn.gameObject.SetActive(false);

		if(_showingPowerups || _bgPWP.activeSelf)
		{
			_showingPowerups = true;
			_pwpExtraCatButton.gameObject.SetActive(false);
			_pwpAirstrikeButton.gameObject.SetActive(false);
			_pwpFatsButton.gameObject.SetActive(false);
			_bgPWP.gameObject.GetComponent<SpriteRenderer>().enabled = false;
		}
    }

    public void hidePwpButtonAtFinish()
    {
        _powerupsButton.gameObject.SetActive(false);
    }

		/// <summary>
		/// The overlay is made 60% opaque when shown here and set back to fully opaque when hidden,
		/// so pause, win and lose later show it opaque.
		/// </summary>
		public void activeDarkness(bool b)
		{
			blackBackground.SetActive(b);
			if(b)
			{
			    Color aux = blackBackground.GetComponent<SpriteRenderer>().color;
				aux.a = 0.6f;
				blackBackground.GetComponent<SpriteRenderer>().color = aux;
			}
			else
			{
				Color aux = blackBackground.GetComponent<SpriteRenderer>().color;
				aux.a = 1.0f;
				blackBackground.GetComponent<SpriteRenderer>().color = aux;
			}
		}

    /// <summary>
    /// After restoring the buttons, togglePowerups runs with _showingPowerups true and so collapses
    /// the panel. During a powerup tutorial the flag is cleared first, so the panel opens instead
    /// and the tutorial pointer flow continues.
    /// </summary>
    public void showIngameButtons()
    {
        _store.gameObject.SetActive(true);
        _pause.gameObject.SetActive(true);
        _retryInGame.gameObject.SetActive(true);
        _powerupsButton.gameObject.SetActive(true);
        _score.gameObject.SetActive(true);
        _scoreTile.SetActive(true);  
        _powerupsButton.gameObject.SetActive(true);
        _bgBtn.gameObject.SetActive(true);
        
        if(_showingPowerups || _bgPWP.activeSelf)
        {
					if(_tutorialGUIHandler.getShowedTutorial() == TutorialGUIHandler.TutorialType.PowerupAirstrike
					   || _tutorialGUIHandler.getShowedTutorial() == TutorialGUIHandler.TutorialType.PowerupExtraCat
					   || _tutorialGUIHandler.getShowedTutorial() == TutorialGUIHandler.TutorialType.PowerupFat)
					{
						_showingPowerups = false;
					}

		            _pwpExtraCatButton.gameObject.SetActive(true);
		            _pwpAirstrikeButton.gameObject.SetActive(true);
		            _pwpFatsButton.gameObject.SetActive(true);
		            _bgPWP.gameObject.GetComponent<SpriteRenderer>().enabled = true;
					togglePowerups();
        }
    }

    /// <summary>
    /// The HUD is hidden before opening and shown before closing, so the store always appears over
    /// a bare screen.
    /// </summary>
    public void toggleStore()
    {
			if(!_showingStore)
			{
				hideIngameButtons();
				openStore();
			}
			else
			{
				showIngameButtons();
				closeStore();
			}
		}

    /// <summary>
    /// Freezes time the same way pause does, and only saves the scale if nothing is saved yet.
    /// </summary>
    public void openStore()
    {
			_showingStore = true;

			if (TimeBefore == 0)
			{
				TimeBefore = Time.timeScale;
			}
			Time.timeScale = 0;
			_pause._Enabled = false;
			_retryInGame._Enabled = false;
			_powerupsButton._Enabled = false;
			_pwpExtraCatButton._Enabled = false;
			_pwpAirstrikeButton._Enabled = false;
			_pwpFatsButton._Enabled = false;
			
			_storeGUIHandler.openStore();

			if(BxAds.GetInstance() != null)
			{
				BxAds.GetInstance().ExitGame();
			}
    }

    /// <summary>
    /// Writes back the saved scale and clears it, whatever path saved it.
    /// </summary>
    public void closeStore()
    {
			_showingStore = false;

			Time.timeScale = TimeBefore;
			TimeBefore = 0;
			_storeGUIHandler.closeStore();
			_pause._Enabled = true;
			_retryInGame._Enabled = true;
			_powerupsButton._Enabled = true;
			_pwpExtraCatButton._Enabled = true;
			_pwpAirstrikeButton._Enabled = true;
			_pwpFatsButton._Enabled = true;
			
			if(BxAds.GetInstance() != null)
			{
				BxAds.GetInstance().EnterGame();
			}
    }

    /// <summary>
    /// Returns whether the tutorial handler showed another tutorial; only then is time frozen and
    /// the HUD locked. For a powerup tutorial the matching flag is set and its counter refreshed so
    /// the player sees the current count.
    /// </summary>
    public bool showNextTutorial()
    {		
			bool shown = _tutorialGUIHandler.showNextTutorial();
			if(shown)
			{
				if (TimeBefore == 0)
				{
					TimeBefore = Time.timeScale;
				}
				Time.timeScale = 0;
				_pause._Enabled = false;
				_store._Enabled = false;
				_retryInGame._Enabled = false;
				_powerupsButton._Enabled = false;
				_pwpExtraCatButton._Enabled = false;
				_pwpAirstrikeButton._Enabled = false;
				_pwpFatsButton._Enabled = false;
				
				TutorialGUIHandler.TutorialType type = _tutorialGUIHandler.getShowedTutorial();
				if(type == TutorialGUIHandler.TutorialType.PowerupExtraCat)
				{
					_showingTutorialExtraCat = true;
					if(Market.Store.Instance != null)
					{				
						_pwpExtraCatButton.Number = (int) StoreHelper.getExtraCatTicket().Quantity;
					}
				}
				else if(type == TutorialGUIHandler.TutorialType.PowerupAirstrike)
				{
					_showingTutorialAirstrike = true;
					if(Market.Store.Instance != null)
					{				
						_pwpAirstrikeButton.Number = (int) StoreHelper.getAirstrikeTicket().Quantity;
					}
				}
				else if(type == TutorialGUIHandler.TutorialType.PowerupFat)
				{
					_showingTutorialFat = true;
					if(Market.Store.Instance != null)
					{				
						_pwpFatsButton.Number = (int) StoreHelper.getFatsTicket().Quantity;
					}
				}

				// A forced close is honoured once: the flag is cleared and the tutorial closed at
				// once.
				if(_tutorialGUIHandler._ForceOnCloseTutorial)
				{
					_tutorialGUIHandler._ForceOnCloseTutorial = false;
					_tutorialGUIHandler.closeTutorial();
				}
			}
			
			return shown;
    }

    /// <summary>
    /// Freezes and locks the HUD like showNextTutorial, but sets none of the powerup tutorial
    /// flags.
    /// </summary>
    public void showTutorial(TutorialGUIHandler.TutorialType tutorialType)
    {
      if (TimeBefore == 0)
      {
        TimeBefore = Time.timeScale;
      }
      Time.timeScale = 0;
      _pause._Enabled = false;
      _store._Enabled = false;
      _retryInGame._Enabled = false;
      _powerupsButton._Enabled = false;
      _pwpExtraCatButton._Enabled = false;
      _pwpAirstrikeButton._Enabled = false;
      _pwpFatsButton._Enabled = false;
				
      _tutorialGUIHandler.showTutorial(tutorialType);
    }

    /// <summary>
    /// True while the handler shows a tutorial or while any powerup tutorial is still waiting for
    /// the player to use the powerup.
    /// </summary>
    public bool getShowingTutorial()
    {
			return _tutorialGUIHandler.getShowingTutorial() 
						|| _showingTutorialExtraCat 
						|| _showingTutorialAirstrike
						|| _showingTutorialFat;
    }

    public void LevelSelectClick(Button button, Vector3 pointer)
    {
        // Time.timeScale is global and survives the scene load, so a saved scale is restored
        // before leaving; otherwise the menu would load frozen.
        if (TimeBefore != 0)
        {
            Time.timeScale = TimeBefore;
            TimeBefore = 0;
        }

        _levelSelect.audio.Play();
        GameMain.Instance.playMenuBGM();
        Application.LoadLevel("MenuLevels");
    }

    public void RetryClick(Button button, Vector3 pointer)
    {
		// Same restore as level select, then the currently selected world and level are loaded
		// again.
		if (TimeBefore != 0)
		{
			Time.timeScale = TimeBefore;
			TimeBefore = 0;
		}

        _retry.audio.Play();
		GameMain.Instance.gotoLevel (GameMain.Instance.getSelectedWorld(), GameMain.Instance.getSelectedLevel());
    }

    /// <summary>
    /// Only star counts 1 to 3 show stars; any other value shows none. The buttons below the tiles
    /// are shown later, since in this class showWinScreen is reached only from onAdWinClosed.
    /// </summary>
    public void WinGame(int totalScore, int stars)
	{
        hideIngameButtons();
		blackBackground.SetActive(true);
		_pause._Enabled = false;
		_store._Enabled = false;
		_retryInGame._Enabled = false;
		_powerupsButton._Enabled = false;
		_pwpExtraCatButton._Enabled = false;
		_pwpAirstrikeButton._Enabled = false;
		_pwpFatsButton._Enabled = false;

		if(stars == 1)
		{
			star1_ON.gameObject.SetActive(true);
			star2_OFF.gameObject.SetActive(true);
			star3_OFF.gameObject.SetActive(true);
		}
		else if(stars == 2)
		{
			star1_ON.gameObject.SetActive(true);
			star2_ON.gameObject.SetActive(true);
			star3_OFF.gameObject.SetActive(true);
		}
		else if(stars == 3)
		{
			star1_ON.gameObject.SetActive(true);
			star2_ON.gameObject.SetActive(true);
			star3_ON.gameObject.SetActive(true);
		}

		_finishScore.text = totalScore.ToString();
		_finishScore.gameObject.SetActive(true);

		_background.gameObject.SetActive(true);
		_winTile.gameObject.SetActive(true);
		_finishScoreTile.gameObject.SetActive(true);
		
		if(BxAds.GetInstance() != null)
		{
			BxAds.GetInstance().ExitGame();
			BxAds.GetInstance().OnWin();
		}
    }

	/// <summary>
	/// As WinGame without stars or score; the retry and menu buttons come from showLoseScreen once
	/// the lose ad closes.
	/// </summary>
	public void LoseGame()
	{
        hideIngameButtons();
		blackBackground.SetActive(true);

		_pause._Enabled = false;
		_store._Enabled = false;
		_retryInGame._Enabled = false;
		_powerupsButton._Enabled = false;
		_pwpExtraCatButton._Enabled = false;
		_pwpAirstrikeButton._Enabled = false;
		_pwpFatsButton._Enabled = false;

		_background.gameObject.SetActive(true);
		_loseTile.gameObject.SetActive(true);
		
		if(BxAds.GetInstance() != null)
		{
			BxAds.GetInstance().ExitGame();
			BxAds.GetInstance().OnLose();
		}
	}

	/// <summary>
	/// The next-level button appears only when getNextLevelData returns a level, which
	/// NextLevelClick relies on.
	/// </summary>
	private void showWinScreen()
	{		
		LevelData nextLevelData = GameMain.Instance.getNextLevelData();
		if(nextLevelData != null)
		{
			_nextLevel.gameObject.SetActive(true);
		}
		_levelSelect.gameObject.SetActive(true);
		_retry.gameObject.SetActive(true);
	}

	/// <summary>
	/// Unlike the win screen, the lose screen also offers the sound switch.
	/// </summary>
	private void showLoseScreen()
	{
      _sound.gameObject.SetActive(true);
	  _levelSelect.gameObject.SetActive(true);
	  _retry.gameObject.SetActive(true);
	}

    /// <summary>
    /// The score object is expected to carry a TextMesh.
    /// </summary>
    public void updateScore(int score)
    {
        _score.GetComponent<TextMesh>().text = score.ToString();
    }

    void Update()
    {
        // Keeps the sound switch matching the volume every frame, so changes made elsewhere are
        // shown too.
        if (AudioListener.volume != 0)
        {
            _sound.toggleValue(true);
        }
        else
        {
            _sound.toggleValue(false);
        }

		// A tutorial can start while the pause menu is up; the menu is then dismissed without
		// touching time, which the tutorial keeps frozen.
		if(getShowingTutorial() && _continue.gameObject.activeSelf)
		{
			incorrectPause();
		}
    }

	/// <summary>
	/// Whatever was bought, all three counters are re-read from their tickets; the transaction
	/// itself is not used.
	/// </summary>
	public void StoreTransactionSuccess(Market.ITransaction transaction)
	{	
		Market.Ticket ticket = StoreHelper.getExtraCatTicket();
		_pwpExtraCatButton.Number = (int) ticket.Quantity;
									
		ticket = StoreHelper.getFatsTicket();
		_pwpFatsButton.Number = (int) ticket.Quantity;
									
		ticket = StoreHelper.getAirstrikeTicket();
		_pwpAirstrikeButton.Number = (int) ticket.Quantity;
    }

    /// <summary>
    /// Nothing to undo on failure; the clicked button was already toggled off.
    /// </summary>
    public void StoreTransactionFail(Market.ITransaction transaction)
	{
    }

	/// <summary>
	/// The reward id is ignored; all three counters are re-read, as after a purchase.
	/// </summary>
	public void RewardedAdSuccess (int idReward)
	{
		Market.Ticket ticket = StoreHelper.getExtraCatTicket();
		_pwpExtraCatButton.Number = (int) ticket.Quantity;
		
		ticket = StoreHelper.getFatsTicket();
		_pwpFatsButton.Number = (int) ticket.Quantity;
		
		ticket = StoreHelper.getAirstrikeTicket();
		_pwpAirstrikeButton.Number = (int) ticket.Quantity;
	}

	/// <summary>
	/// Restores time when a tutorial window closes. For a powerup tutorial the panel is snapped
	/// fully open without tweening and the pointer moved to the specific powerup button, replacing
	/// the earlier pointing at the powerups button; only other tutorials unlock the whole HUD.
	/// </summary>
	public void TutorialClose(Button button, Vector3 pointer)
	{	
		Time.timeScale = TimeBefore;
		TimeBefore = 0;

		if(_showingTutorialExtraCat || _showingTutorialAirstrike || _showingTutorialFat)
		{
			_powerupsButton._Enabled = true;
			pointTutorialToButton(_powerupsButton);
			_tutorialGUIHandler.Pointer.gameObject.SetActive(true);
		}

		if(_showingTutorialExtraCat)
		{
			_pwpExtraCatButton._Enabled = true;
			Vector3 scaleChange = _bgPWP.gameObject.transform.localScale;
			scaleChange.x = 1;
			_bgPWP.gameObject.transform.localScale = scaleChange;
			togglePowerupsEnd();

			pointTutorialToButton(_pwpExtraCatButton);
			_tutorialGUIHandler.Pointer.gameObject.SetActive(true);
		}
		else if(_showingTutorialAirstrike)
		{
			_pwpAirstrikeButton._Enabled = true;
			Vector3 scaleChange = _bgPWP.gameObject.transform.localScale;
			scaleChange.x = 1;
			_bgPWP.gameObject.transform.localScale = scaleChange;
			togglePowerupsEnd();

			pointTutorialToButton(_pwpAirstrikeButton);
			_tutorialGUIHandler.Pointer.gameObject.SetActive(true);
		}
		else if(_showingTutorialFat)
		{
			_pwpFatsButton._Enabled = true;
			Vector3 scaleChange = _bgPWP.gameObject.transform.localScale;
			scaleChange.x = 1;
			_bgPWP.gameObject.transform.localScale = scaleChange;
			togglePowerupsEnd();

			pointTutorialToButton(_pwpFatsButton);
			_tutorialGUIHandler.Pointer.gameObject.SetActive(true);
		}
		else
		{
			_pause._Enabled = true;
			_store._Enabled = true;
			_retryInGame._Enabled = true;
			_powerupsButton._Enabled = true;
			_pwpExtraCatButton._Enabled = true;
			_pwpAirstrikeButton._Enabled = true;
			_pwpFatsButton._Enabled = true;
		}
	}

	/// <summary>
	/// The button sits in the GUI camera's world; its screen position is converted into the main
	/// camera's world so the pointer lands over it on screen, keeping the GUI camera depth as the
	/// distance. The pointer is then moved 0.6 units left and 1.5 units down.
	/// </summary>
	private void pointTutorialToButton(Button button)
	{
		Vector3 newPos = button.gameObject.transform.position;
		
		newPos = InGame.Instance.CameraGUI.WorldToScreenPoint(newPos);
		newPos = InGame.Instance.CameraMain.GetComponent<Camera>().ScreenToWorldPoint(newPos);
		
		newPos.x -= 0.6f;
		newPos.y -= 1.5f;
		
		_tutorialGUIHandler.Pointer.gameObject.transform.position = newPos;
	}

	/// <summary>
	/// Required by IBXListener; closing this ad and the exit ad changes nothing in the HUD.
	/// </summary>
	public void onAdLoadClosed()
	{
	}
	
	public void onAdWinClosed()
	{
		showWinScreen();
	}
	
	public void onAdLoseClosed()
	{
		showLoseScreen();
	}
	
	public void onAdExitClosed()
	{
	}
}
