/*
 * Stores skins and finds them by id after LoadAllData builds the lookup table.
 */
using System.Collections.Generic;
using UnityEngine;

public class Database : ScriptableObject
{
    public CubeSkinData[] skins;
    
    private Dictionary<string, CubeSkinData> _skinDict;

    public void LoadAllData()
    {
        LoadSkinData();
    }

    public CubeSkinData GetSkinData(string id)
    {
        // Before LoadAllData has run the table is null, so this throws; an unknown id gives null.
        if (!_skinDict.TryGetValue(id, out var data))
        {
            return null;
        }
        return data;
    }

    private void LoadSkinData()
    {
        if (_skinDict == null)
        {
            _skinDict = new Dictionary<string, CubeSkinData>();

            foreach (var data in skins)
            {
                _skinDict.Add(data.id, data);
            }
        }
    }
}
