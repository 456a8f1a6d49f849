/*
 * A Graphic that clears its mesh on every rebuild, so it draws nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fancy.UI
{
    /// <summary>
    /// 无实际绘制的图形类型，用于必要渲染场景下的绘制
    /// </summary>
    public class EmptyGraphic : Graphic
    {
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }
}
