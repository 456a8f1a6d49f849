/*
 * Sorts the cube's child objects into center, edge and corner blocks by name length, gives each
 * block its stickers and facet positions, and later reads them back as a 54-character facelet
 * string. Init must run before the other methods. Centers are initialized first because edges and
 * corners look up their center by color name to place each sticker. FillBackgroundColor repaints
 * the fillable stickers, and FinishColoring turns off hit testing once coloring is done.
 */
using System.Collections.Generic;
using UnityEngine;
using MagicCubeCommon;

// CubeColoring is in charge of gathering facelets of a cube.
public class CubeColoring : MonoBehaviour
{
    private CubeColorData _backgroundColor;
    /// <summary>
    /// Keyed by the child object's name, which edges and corners also use as color names when they
    /// look up their center.
    /// </summary>
    private Dictionary<string, CenterBlock> _centerBlocks = new Dictionary<string, CenterBlock>();
    private List<MultipleStickerBlock> _otherBlocks = new List<MultipleStickerBlock>();
    private Dictionary<CubeFacetOrientation, CubeColorData> _colorMap;

    public void Init(CubeSkinData skinData)
    {
        // Load blocks.
        _backgroundColor = skinData.backgroundColor;

        int edgeCount = 0, cornerCount = 0;
        // A child with a one-letter name is a center, two letters an edge, and three letters a
        // corner; any other name is only logged and skipped.
        foreach (Transform t in transform)
        {
            int nameLength = t.name.Length;

            switch (nameLength)
            {
                case 1:
                    _centerBlocks.Add(t.name, t.gameObject.AddComponent<CenterBlock>());
                    break;
                case 2:
                    _otherBlocks.Add(t.gameObject.AddComponent<EdgeBlock>());
                    edgeCount++;
                    break;
                case 3:
                    _otherBlocks.Add(t.gameObject.AddComponent<CornerBlock>());
                    cornerCount++;
                    break;
                default:
                    Debug.Log("Unhandled name: " + t.name);
                    break;
            }
        }

        int centerCount = _centerBlocks.Count;
        // Wrong counts are only logged; initialization still goes on with whatever blocks were
        // found.
        if (centerCount != 6)
        {
            Debug.LogError("Center count is not 6! " + centerCount);
        }

        foreach (var kv in _centerBlocks)
        {
            // Work for centers only.
            kv.Value.Init(skinData);
        }
        if (edgeCount != 12)
        {
            Debug.LogError("Edge count is not 12! " + edgeCount);
        }
        if (cornerCount != 8)
        {
            Debug.LogError("Corner count is not 8! " + cornerCount);
        }

        int otherBlockCount = _otherBlocks.Count;
        for (int i = 0; i < otherBlockCount; ++i)
        {
            // Both Edge and Corner are inherited from MultipleStickerBlock
            _otherBlocks[i].Init(skinData, _centerBlocks);
        }
    }

    public void FillBackgroundColor()
    {
        int count = _otherBlocks.Count;
        for (int i = 0; i < count; ++i)
        {
            _otherBlocks[i].FillColor(_backgroundColor);
        }
    }

    // Get facelets string of this cube.
    public string GetFacelets()
    {
        // Each sticker writes into its own facet index, so a slot that no sticker maps to stays
        // '\0'.
        var facelets = new char[54];

        // Get facelets of centers.
        foreach (var kv in _centerBlocks)
        {
            // Each center has only one sticker.
            var centerBlock = kv.Value;
            facelets[(int)centerBlock.Sticker.facetPosition] = centerBlock.Facelet;
        }

        // Get facelets of other blocks(edges + corners).
        int count = _otherBlocks.Count;
        for (int i = 0; i < count; ++i)
        {
            var otherBlock = _otherBlocks[i];
            foreach (var sticker in otherBlock.Stickers)
            {
                // Edges and corners are read by their current color name, not by where they sit.
                facelets[(int)sticker.facetPosition] = GetFacelet(sticker.ColorName);
            }
        }
        
        return new string(facelets);
    }

    public void FinishColoring()
    {
        foreach (var kv in _centerBlocks)
        {
            kv.Value.DisableHitCheck();
        }
        int count = _otherBlocks.Count;
        for (int i = 0; i < count; ++i)
        {
            _otherBlocks[i].DisableHitCheck();
        }
    }

    // Attempt to get the corresponding facelet of the blocks with a given color. 
    private char GetFacelet(string colorName)
    {
        // A color name that matches no center's name gives '\0', for example a sticker that was
        // filled with the background color.
        if (!_centerBlocks.TryGetValue(colorName, out var centerBlock))
        {
            return '\0';
        }

        // returns the appropriate character.
        return centerBlock.Facelet;
    }
}
