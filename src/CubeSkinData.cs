/*
 * Holds one skin's settings and looks up its face colors by color name.
 */
using MagicCubeCommon;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CubeSkinData
{
    public string id;
    public string remark;
    public GameObject skinPrefab;
    public Vector3 initAngles;
    public CubeColorData[] facetColors = new CubeColorData[6];
    public CubeColorData backgroundColor;  // The inner color of the cube blocks.
    
    private Dictionary<string, CubeColorData> _colorMap;

    public CubeColorData GetColorData(string colorName)
    {
        // Built once on the first lookup from facetColors, so later changes to that array are not
        // seen; duplicate color names make Dictionary.Add throw.
        if (_colorMap == null)
        {
            _colorMap = new Dictionary<string, CubeColorData>();
            foreach (var colorData in facetColors)
            {
                _colorMap.Add(colorData.colorName, colorData);
            }
        }

        // An unknown name gives null.
        if (!_colorMap.TryGetValue(colorName, out var result))
        {
            return null;
        }

        return result;
    }
}
