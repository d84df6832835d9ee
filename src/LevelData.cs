/// <summary>
/// Holds one level's progress; a new instance is level 1 of world 1, locked.
/// </summary>
public class LevelData
{
    public int World = 1;
    public int Level = 1;
    public bool Locked = true;
    public int BestScore = 0;
    public int Stars = 0;

    public LevelData()
    {}
}
