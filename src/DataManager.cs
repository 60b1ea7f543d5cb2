/*
 * Keeps one DataManager alive across scene loads: the first Awake claims the static Instance and
 * loads both saved files, and any later copy destroys itself. The static AddPoints and
 * SetDifficulty change the shared data through Instance and then write both files again, so they
 * need an awakened instance first. AddPoints also passes the new data to whatever listens on
 * OnDataChanged.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the player's data and options across scenes and saves each as JSON in the persistent data path.
/// </summary>
public class DataManager : MonoBehaviour
{
    public static DataManager Instance;
    public static Action<PlayerData> OnDataChanged;
    
    public PlayerData PlayerData;
    public PlayerOptions PlayerOptions;
    public bool ShowNotice;
    
    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        
        // Nothing saved yet means the first start, so the notice shows.
        ShowNotice = !File.Exists(FilePath(nameof(PlayerData)));
        PlayerData = Load<PlayerData>(nameof(PlayerData));
        PlayerOptions = Load<PlayerOptions>(nameof(PlayerOptions));
        // Writing both files at once means the next start finds PlayerData.json and shows no
        // notice.
        Save();
    }
    
    public static void AddPoints(int points)
    {
        Instance.PlayerData.points += points;
        Instance.Save();
        OnDataChanged?.Invoke(Instance.PlayerData);
    }
    
    public static void SetDifficulty(Difficulty difficulty)
    {
        // A value outside the enum's integer range is pulled to the nearest of peaceful or hard
        // before saving.
        Instance.PlayerOptions.difficulty = (Difficulty)Mathf.Clamp((int)difficulty, (int)Difficulty.peaceful, (int)Difficulty.hard);
        Instance.Save();
    }
    
    private void Save()
    {
        File.WriteAllText(FilePath(nameof(PlayerData)), JsonUtility.ToJson(PlayerData));
        File.WriteAllText(FilePath(nameof(PlayerOptions)), JsonUtility.ToJson(PlayerOptions));
    }
    
    private static T Load<T>(string name) where T : new()
    {
        string path = FilePath(name);
        // A missing file gives a fresh default object, which Awake then saves.
        return File.Exists(path) ? JsonUtility.FromJson<T>(File.ReadAllText(path)) : new T();
    }
    
    private static string FilePath(string name)
    {
        return Path.Combine(Application.persistentDataPath, name + ".json");
    }
}
