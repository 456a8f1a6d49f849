// Stand-in for the engine (UnityEngine): what the host does. It runs frames, feeds input for the
// next frame, loads a scene and lets the host read what a frame logged and drew.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Object> s_destroyQueue = new List<Object>();
        internal static readonly List<(MonoBehaviour owner, Coroutine coroutine)> s_coroutines = new List<(MonoBehaviour, Coroutine)>();

        /// <summary>
        /// Every message that Debug logged, in order.
        /// </summary>
        public static readonly List<string> Logs = new List<string>();

        /// <summary>
        /// The labels that the last frame's OnGUI drew: the area, the text and its colour.
        /// </summary>
        public static readonly List<(Rect area, string text, Color color)> Labels = new List<(Rect, string, Color)>();

        internal static IEnumerable<GameObject> SceneObjects() => s_objects.Where(go => !go.m_IsAsset && !go.m_Destroyed).ToList();

        /// <summary>
        /// Empties the scene, the time, the input and the logs.
        /// </summary>
        public static void ResetScene()
        {
            foreach (var go in s_objects.ToList())
                go.DestroyNow();
            s_objects.Clear();
            s_destroyQueue.Clear();
            s_coroutines.Clear();
            Logs.Clear();
            Labels.Clear();
            Time.Reset();
            Input.Reset();
        }

        /// <summary>
        /// Takes an object and its children out of the scene, as a prefab asset that Instantiate copies.
        /// </summary>
        public static void ToAsset(GameObject go)
        {
            go.m_IsAsset = true;
            foreach (Transform child in go.transform)
                ToAsset(child.gameObject);
        }

        /// <summary>
        /// One frame: Start, Update, coroutines, OnGUI, then the destroys that the frame asked for.
        /// </summary>
        public static void RunFrame(float deltaTime = 1f / 60)
        {
            Time.Advance(deltaTime);
            Labels.Clear();
            foreach (var behaviour in ActiveBehaviours())
            {
                if (!behaviour.m_Started)
                {
                    behaviour.m_Started = true;
                    behaviour.Call("Start");
                }
            }
            foreach (var behaviour in ActiveBehaviours())
                behaviour.Call("Update");
            foreach (var (owner, coroutine) in s_coroutines.ToList())
            {
                if (owner == null || !owner.gameObject.activeInHierarchy || !StepCoroutine(coroutine))
                    s_coroutines.Remove((owner, coroutine));
            }
            foreach (var behaviour in ActiveBehaviours())
                behaviour.Call("OnGUI");
            foreach (var obj in s_destroyQueue.ToList())
                Object.DestroyImmediate(obj);
            s_destroyQueue.Clear();
            Input.EndFrame();
        }

        static List<MonoBehaviour> ActiveBehaviours()
        {
            return SceneObjects().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.m_Components.OfType<MonoBehaviour>())
                .Where(b => b.enabled && b.m_Awoken && !b.m_Destroyed).ToList();
        }

        // Runs a coroutine to its next yield; false once it has ended.
        internal static bool StepCoroutine(Coroutine coroutine)
        {
            var stack = coroutine.m_Routine;
            while (stack.Count > 0)
            {
                if (!stack.Peek().MoveNext())
                {
                    stack.Pop();
                    continue;
                }
                if (stack.Peek().Current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                return true;
            }
            return false;
        }

        public static void PressKey(KeyCode key) => Input.s_keysDown.Add(key);

        /// <summary>
        /// One pointer, the mouse and its button 0, as on a desktop with no touch screen.
        /// </summary>
        public static void PointerDown(Vector2 position)
        {
            Input.s_pointer = position;
            Input.s_mouseDown = true;
        }

        public static void PointerMove(Vector2 position) => Input.s_pointer = position;

        public static void PointerUp() => Input.s_mouseUp = true;

        /// <summary>
        /// Drops what PlayerPrefs holds in memory, so that it reads the saved file again, as a new
        /// process would.
        /// </summary>
        public static void ReloadPlayerPrefs() => PlayerPrefs.s_values = null;

        /// <summary>
        /// Builds the graphic's mesh as the canvas would draw it.
        /// </summary>
        public static VertexHelper PopulateMesh(Graphic graphic)
        {
            var vh = new VertexHelper();
            graphic.PopulateMesh(vh);
            return vh;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
    }

    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// Loads an empty scene: what DontDestroyOnLoad does not keep is destroyed.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            foreach (var go in EngineHost.SceneObjects())
            {
                if (go.transform.parent == null && !go.m_DontDestroyOnLoad)
                    go.DestroyNow();
            }
            sceneLoaded?.Invoke(new Scene(), LoadSceneMode.Single);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}
