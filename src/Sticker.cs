/*
 * Tracks one colored face of a cubie: the material slot it owns on the block's renderer, the facet
 * position it sits on, and the axis its face points along. Centers set their facet from their own
 * position, and edges and corners then derive theirs from the center of the same color, so the
 * centers must be placed first. FillColor swaps the material in the owned slot.
 */
using System;
using MagicCubeCommon;
using UnityEngine;

public class Sticker
{
    public CubeFacet facetPosition;
    public int normalAxis; // Normal axis: 0=x, 1=y, 2=z
    public bool canFillColor = true;  // Is the color fillable, false for centers
    public string ColorName => _colorData.colorName;

    private int _materialIndex;
    private CubeColorData _colorData;

    public void Init(CubeColorData colorData, MeshRenderer meshRenderer)
    {
        _colorData = colorData;
        // Finds the slot whose shared material is this color's material, or -1 if there is none,
        // which FillColor later logs as invalid.
        _materialIndex = FindMaterialIndex(colorData.colorMaterial, meshRenderer.sharedMaterials);
    }

    // Calculate the facet position by the facet local position (Used for centers)
    public void UpdateCenterFacetPosition(Vector3 position)
    {
        // Axes are tested x, then y, then z, so the first coordinate beyond ±0.9 decides the face.
        if (position.x > 0.9f)
        {
            facetPosition = CubeFacet.R5;
            normalAxis = 0; 
        }
        else if (position.x < -0.9f)
        {
            facetPosition = CubeFacet.L5;
            normalAxis = 0;
        }
        else if (position.y > 0.9f)
        {
            facetPosition = CubeFacet.U5;
            normalAxis = 1;
        }
        else if (position.y < -0.9f)
        {
            facetPosition = CubeFacet.D5;
            normalAxis = 1;
        }
        else if (position.z > 0.9f)
        {
            facetPosition = CubeFacet.B5;
            normalAxis = 2;
        }
        else if (position.z < -0.9f)
        {
            facetPosition = CubeFacet.F5;
            normalAxis = 2;
        }
        else
        {
            Debug.LogError("Failed to get the center facet position: " + position);
        }
    }

    // Convert the 3d position of this cubie to the nearest facet face position
    public void UpdateFacetPositionOnCenterSide(Vector3 position, CenterBlock centerBlock)
    {
        // The value should be multiple of 2.
        var pos2d = Vector2.zero;
        // Projects the 3D position onto the two axes that lie in the center's face, with the signs
        // flipped for some faces.
        switch (centerBlock.FacetOrientation)
        {
            case CubeFacetOrientation.U:
                pos2d.x = position.x;
                pos2d.y = position.z;
                break;
            case CubeFacetOrientation.R:
                pos2d.x = position.z;
                pos2d.y = position.y;
                break;
            case CubeFacetOrientation.F:
                pos2d.x = position.x;
                pos2d.y = position.y;
                break;
            case CubeFacetOrientation.D:
                pos2d.x = position.x;
                pos2d.y = -position.z;
                break;
            case CubeFacetOrientation.L:
                pos2d.x = -position.z;
                pos2d.y = position.y;
                break;
            case CubeFacetOrientation.B:
                pos2d.x = -position.x;
                pos2d.y = position.y;
                break;
            default:
                Debug.Log("Invalid orientation of the center sticker!");
                break;
        }

        // The offset (1, 0, -1)
        int xOffset = Mathf.RoundToInt(pos2d.x / 2f);
        int yOffset = Mathf.RoundToInt(pos2d.y / 2f);
        // The row stride is 3, and y is subtracted because rows advance downward. Traced for the U
        // face: x = 2 and z = -2 give offsets of 1 and -1, so offset = 1 + 3 = 4, which is four
        // facets after U5.
        int offset = xOffset - yOffset * 3;

        var centerSticker = centerBlock.Sticker;
        var facelet = centerSticker.facetPosition + offset;
        facetPosition = facelet;
        // The axis is copied from the center so that hit tests can match a sticker by the axis
        // along which the hit lies furthest out.
        normalAxis = centerSticker.normalAxis;
    }

    public void FillColor(CubeColorData colorData, MeshRenderer meshRenderer)
    {
        // Centers have this flag cleared, so their color never changes.
        if (!canFillColor)
        {
            return;
        }
        _colorData = colorData;

        // sharedMaterials hands back an array, so the changed array is assigned back for the
        // renderer to use it.
        var materials = meshRenderer.sharedMaterials;
        if (_materialIndex >= 0 && _materialIndex < materials.Length)
        {
            materials[_materialIndex] = colorData.colorMaterial;
            meshRenderer.sharedMaterials = materials;
        }
        else
        {
            Debug.LogError("Invalid index: " + _materialIndex + "; Facet: " + facetPosition);
        }
    }

    public CubeColorData GetColorData()
    {
        return _colorData;
    }

    public bool IsColor(CubeColorData colorData)
    {
        return _colorData == colorData;
    }

    private static int FindMaterialIndex(Material m, Material[] materials)
    {
        for (int i = 0; i < materials.Length; ++i)
        {
            if (materials[i] == m)
            {
                return i;
            }
        }
        return -1;
    }
}
