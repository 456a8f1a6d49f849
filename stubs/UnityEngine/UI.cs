// Stand-in for the engine's UI (UnityEngine.UI): graphics, canvases and canvas groups.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// The mesh that a graphic gives the canvas.
    /// </summary>
    public class VertexHelper
    {
        readonly List<Vector3> m_Positions = new List<Vector3>();

        public int currentVertCount => m_Positions.Count;

        public void Clear() => m_Positions.Clear();

        /// <summary>
        /// Only the position is kept here, and colour and uv0 are dropped, while Unity's
        /// VertexHelper stores them with each vertex.
        /// </summary>
        public void AddVert(Vector3 position, Color color, Vector2 uv0) => m_Positions.Add(position);
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;

        internal void PopulateMesh(VertexHelper vh) => OnPopulateMesh(vh);

        /// <summary>
        /// A plain graphic draws its rect as a quad.
        /// </summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = rectTransform.rect;
            vh.Clear();
            vh.AddVert(new Vector2(r.x, r.y), color, new Vector2(0, 0));
            vh.AddVert(new Vector2(r.x, r.y + r.height), color, new Vector2(0, 1));
            vh.AddVert(new Vector2(r.x + r.width, r.y + r.height), color, new Vector2(1, 1));
            vh.AddVert(new Vector2(r.x + r.width, r.y), color, new Vector2(1, 0));
        }
    }

    public class Sprite : Object
    {
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; }
    }

    /// <summary>
    /// Empty here, unlike Unity's Button, which has onClick and interactable.
    /// </summary>
    public class Button : UIBehaviour
    {
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize,
            ScaleWithScreenSize,
            ConstantPhysicalSize
        }

        public enum ScreenMatchMode
        {
            MatchWidthOrHeight,
            Expand,
            Shrink
        }

        public ScaleMode uiScaleMode { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public float matchWidthOrHeight { get; set; }
        public ScreenMatchMode screenMatchMode { get; set; }
    }
}
