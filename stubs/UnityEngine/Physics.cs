// Stand-in for the engine (UnityEngine): camera rays, box colliders, layers and renderers.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A perspective camera looking along its forward (+z) axis.
    /// </summary>
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;

        public static Camera main => Object.FindObjectOfType<Camera>();

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tanHalf = (float)Math.Tan(fieldOfView * Math.PI / 360);
            float x = (2 * pos.x / Screen.width - 1) * tanHalf * Screen.width / Screen.height;
            float y = (2 * pos.y / Screen.height - 1) * tanHalf;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }
    }

    public struct Ray
    {
        public Vector3 origin { get; }
        public Vector3 direction { get; }

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Transform transform { get; internal set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest enabled box collider of an active object in the mask that the ray hits.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float nearest = maxDistance;
            var boxes = EngineHost.SceneObjects().Where(go => go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
                .SelectMany(go => go.m_Components.OfType<BoxCollider>()).Where(box => box.enabled);
            foreach (var box in boxes)
            {
                if (HitDistance(ray, box, out float distance) && distance <= nearest)
                {
                    nearest = distance;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * distance, transform = box.transform };
                }
            }
            return hitInfo.transform != null;
        }

        // Slab test in the box's own space, where the ray keeps its parameter.
        static bool HitDistance(Ray ray, BoxCollider box, out float distance)
        {
            var origin = box.transform.InverseTransformPoint(ray.origin) - box.center;
            var direction = box.transform.InverseTransformPoint(ray.origin + ray.direction) - box.center - origin;
            float near = 0, far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float half = box.size[i] / 2;
                if (Math.Abs(direction[i]) < 1e-9f)
                {
                    // Parallel to this slab: inside it or never.
                    if (Math.Abs(origin[i]) > half)
                        far = -1;
                    continue;
                }
                float t0 = (-half - origin[i]) / direction[i], t1 = (half - origin[i]) / direction[i];
                near = Math.Max(near, Math.Min(t0, t1));
                far = Math.Min(far, Math.Max(t0, t1));
            }
            distance = near;
            return near <= far;
        }
    }

    public static class LayerMask
    {
        static string[] s_layers;

        /// <summary>
        /// Reads the layer names from the project's ProjectSettings/TagManager.asset.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            s_layers ??= File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset"))
                .SkipWhile(line => line.Trim() != "layers:").Skip(1)
                .TakeWhile(line => line.TrimStart().StartsWith("-")).Select(line => line.Trim().Substring(1).Trim()).ToArray();
            return Array.IndexOf(s_layers, layerName);
        }
    }

    /// <summary>
    /// A blank placeholder: a name and a colour.
    /// </summary>
    public class Material : Object
    {
        public Color color { get; set; }
    }

    public class MeshRenderer : Component
    {
        Material[] m_Materials = new Material[0];

        // As in the engine, the getter returns a copy of the array.
        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set => m_Materials = (Material[])value.Clone();
        }
    }
}
