using System;
using UnityEngine;

namespace MagicCubeCommon
{
    /// <summary>
    /// A sticker colour of a skin: its name, which block names use, and its material.
    /// </summary>
    [Serializable]
    public class CubeColorData
    {
        public string colorName;
        public Material colorMaterial;
    }
}
