using UnityEngine;

/// <summary>
/// Keeps text under a key in PlayerPrefs; saving writes it out at once.
/// </summary>
public static class StorageUtility
{
    public static bool Contains(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static string LoadText(string key)
    {
        return PlayerPrefs.GetString(key, null);
    }

    public static void SaveText(string key, string text)
    {
        PlayerPrefs.SetString(key, text);
        PlayerPrefs.Save();
    }
}
