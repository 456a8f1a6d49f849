/*
 * Keeps the player's timer settings as one hidden ScriptableObject, loaded from JSON in storage on
 * first access and saved back on request.
 */
using System;
using UnityEngine;

[CreateAssetMenu]
public class PlayerData : ScriptableObject
{
    public bool timerShowsScramble = true;
    public int timerSoundGroup = 1;  // 0 for Off
    public bool timerEnableWcaObservation;
    public bool timerEnableObervationSound;

    public static PlayerData Instance
    {
        get
        {
            // With no stored data under the key, a fresh instance with the field defaults is made
            // instead.
            if (s_instance == null && !LoadFromJson(JSON_DATA_KEY))
            {
                CreateDefaultData();
            }
            return s_instance;
        }
    }

    private static PlayerData s_instance;
    public const string JSON_DATA_KEY = "USER";


    public static bool LoadFromJson(string dataKey = JSON_DATA_KEY)
    {
        if (StorageUtility.Contains(dataKey))
        {
            // Any earlier instance is destroyed before it is replaced.
            if (s_instance != null)
            {
                DestroyImmediate(s_instance);
            }

            s_instance = CreateInstance<PlayerData>();
            var json = StorageUtility.LoadText(dataKey);
            // Even when the text is null, the method still returns true, and the instance keeps
            // its default field values.
            if (json != null)
            {
                JsonUtility.FromJsonOverwrite(json, s_instance);
            }
            // HideAndDontSave keeps the object out of the hierarchy and stops it from being saved
            // or unloaded with scenes.
            s_instance.hideFlags = HideFlags.HideAndDontSave;
            return true;
        }
        return false;
    }

    public void SaveToJson(string dataKey = JSON_DATA_KEY)
    {
        var json = JsonUtility.ToJson(this);
        StorageUtility.SaveText(dataKey, json);
    }

    public static void CreateDefaultData()
    {
        if (s_instance != null)
        {
            DestroyImmediate(s_instance);
        }
        s_instance = CreateInstance<PlayerData>();
        s_instance.hideFlags = HideFlags.HideAndDontSave;
    }
}
