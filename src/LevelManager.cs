using System;

/// <summary>
/// The current level of the run; each map that MapGenerator builds is the next one.
/// </summary>
public static class LevelManager
{
    public static Action OnLevelChange;
    private static int currentLevel = 1;
    
    public static int CurrentLevel
    {
        get => currentLevel;
        set
        {
            currentLevel = value;
            OnLevelChange?.Invoke();
        }
    }
    
    /// <summary>
    /// 1 on level 1, then 0.1 more each level.
    /// </summary>
    public static float Multiplier => 1f + 0.1f * (CurrentLevel - 1);
    
    public static bool IsBossLevel => CurrentLevel % 5 == 0;
}
