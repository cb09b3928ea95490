/*
 * PlayerPrefs keys shared by LevelsManager and LevelDragonCageManager. Level is the prefix of the
 * level keys ("Level" + chapter + ":" + level) and Stars the suffix of their star ratings.
 */
public static class ConstansPrefs
{
    public const string Level = "Level";
    public const string Stars = "Stars";
    public const string DragonCageStatistics = "DragonCageStatistics";
    public const string TutorLevelComplete = "TutorLevelComplete";
}
