using System.Collections.Generic;
using UnityEngine;
using MagicCubeCommon;

// The base behavior of those positive cubies.
public abstract class AbstractBlock : MonoBehaviour
{
    protected MeshRenderer _renderer;
    protected BoxCollider _collider;

    /// <summary>
    /// Every block gets its own BoxCollider on the CubeHit layer so raycasts can pick stickers;
    /// FinishColoring later disables it.
    /// </summary>
    private void Awake()
    {
        _renderer = GetComponent<MeshRenderer>();
        _collider = gameObject.AddComponent<BoxCollider>();
        gameObject.layer = Layers.CubeHit;
    }

    // return hit sticker
    public abstract Sticker GetHitSticker(Vector3 hitPoint);

    public MeshRenderer GetMeshRenderer()
    {
        return _renderer;
    }

    public void DisableHitCheck()
    {
        _collider.enabled = false;
    }
}

// The centers (B, D, F, L, R, U)
// The behavior is as follows:
//              Cube             
//   [Center] + Initializaiton => Sticker
//            + GetHitSticker() => Center Sticker
public class CenterBlock : AbstractBlock
{
    private Sticker _sticker;
    private CubeFacetOrientation _facetOrientation;

    // for corner initialization.
    public Sticker Sticker => _sticker;

    public CubeFacetOrientation FacetOrientation => _facetOrientation;

    /// <summary>
    /// Indexed by orientation, so CubeFacetOrientation must follow the order U, R, F, D, L, B.
    /// </summary>
    public char Facelet => "URFDLB"[(int)_facetOrientation];

    public void Init(CubeSkinData skinData)
    {
        _sticker = new Sticker();
        // Center objects are named with their single color name.
        var colorData = skinData.GetColorData(gameObject.name);
        _sticker.Init(colorData, _renderer);
        _sticker.UpdateCenterFacetPosition(transform.localPosition);

        // Center is always unable to fill color.
        _sticker.canFillColor = false;

        // Facets are numbered nine per face, so dividing the facet index by 9 gives the face.
        _facetOrientation = (CubeFacetOrientation)((int)_sticker.facetPosition / 9);
    }

    public override Sticker GetHitSticker(Vector3 hitPoint)
    {
        return _sticker;
    }
}

// The other blocks are as follows.
//              Cube             
// [Corner,Edge] + Initialization => Sticker[]
//               + GetHitSticker() => Cloases Sticker
public abstract class MultipleStickerBlock : AbstractBlock
{
    protected Sticker[] _stickers;
    protected abstract int GetStickerNumber();

    // Only for coloring check
    public Sticker[] Stickers => _stickers;

    /// <summary>
    /// Each character of the block name is a color name and must match a center's name; otherwise
    /// the centers lookup throws.
    /// </summary>
    public void Init(CubeSkinData skinData, Dictionary<string, CenterBlock> centers)
    {
        _stickers = new Sticker[GetStickerNumber()];
        var localPosition = transform.localPosition;
        for (int i = 0; i < _stickers.Length; ++i)
        {
            var colorName = gameObject.name.Substring(i, 1);
            var colorData = skinData.GetColorData(colorName);
            _stickers[i] = new Sticker();
            _stickers[i].Init(colorData, _renderer);
            _stickers[i].UpdateFacetPositionOnCenterSide(localPosition, centers[colorName]);
        }
    }

    // Get the closest sticker
    public override Sticker GetHitSticker(Vector3 hitPoint)
    {
        // Works in the cube's space: the axis with the largest absolute coordinate is the face the
        // hit point lies on.
        var localPoint = transform.parent.InverseTransformPoint(hitPoint);

        // Find the axis that has the closest lenth to hit point
        int targetAxis = 0;
        float diff = Mathf.Abs(localPoint[0]);
        for (int i = 1; i < 3; ++i)
        {
            float currentDis = Mathf.Abs(localPoint[i]);
            if (currentDis > diff)
            {
                targetAxis = i;
                diff = currentDis;
            }
        }

        foreach (var sticker in _stickers)
        {
            if (sticker.normalAxis == targetAxis)
            {
                return sticker;
            }
        }

        // Null when no sticker has that normal axis.
        return null;
    }

    public void FillColor(CubeColorData colorData)
    {
        foreach (var sticker in _stickers)
        {
            sticker.FillColor(colorData, _renderer);
        }
    }
}

// The corners (UFR, DBL, ...)
// The behavior is as follows:
//              Cube             
//   [Corner] + Initialization => Sticker[3]
//            + GetHitSticker() => Closest Sticker in Sticker[]
public class CornerBlock : MultipleStickerBlock
{
    protected override int GetStickerNumber() => 3;
}

// The edges (UF, UL, ...)
// The behavior is as follows:
//              Cube             
//   [Edge]   + Initialization => Sticker[2]
//            + GetHitSticker() => Closest Sticker in Sticker[]
public class EdgeBlock : MultipleStickerBlock
{
    protected override int GetStickerNumber() => 2;
}
