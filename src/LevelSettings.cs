/// <summary>
/// Callers share one object through Instance, so fields written before a level loads stay readable
/// afterward until something overwrites them.
/// </summary>
public class LevelSettings
{
    private static LevelSettings _instance;
    
    public static LevelSettings Instance
    {
        get
        {
            // Created on the first read; every later read returns this same object with whatever
            // values it currently holds.
            if (_instance == null)
            {
                _instance = new LevelSettings();
            }
            
            return _instance;
        }
    }
    
    public UserMission mission;
    
    public string levelName;
    public string levelNameToLoad;
    public int fireWaveCharges;
    public string levelNameLocalizationKey;
}
