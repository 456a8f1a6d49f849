/*
 * Lazily creates one overlay canvas that survives scene loads, for UI meant to outlive a scene.
 * Instance builds it on first access. The canvas copies the scaling of a CanvasScaler found in the
 * scene, or else scales from the current screen size. Children registered with destroyOnSceneLoad
 * are destroyed on the next scene load. A second instance destroys itself in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace Fancy.UINavigation.Internal
{
    [RequireComponent(typeof(Canvas))]
    public class PersistentCanvas : MonoBehaviour
    {
        public static PersistentCanvas Instance
        {
            get
            {
                // Create adds the component to an active object, so its Awake sets s_instance
                // before this returns.
                if (s_instance == null)
                {
                    Create();
                }
                return s_instance;
            }
        }

        public void AddChild(GameObject gameObject, bool destroyOnSceneLoad = false)
        {
            // Passing false keeps the child's local position, rotation and scale instead of its
            // world placement.
            gameObject.transform.SetParent(transform, false);
            if (destroyOnSceneLoad)
            {
                DestroyOnSceneLoad(gameObject);
            }
        }

        public void DestroyOnSceneLoad(GameObject go)
        {
            if (!_destroyOnSceneLoad.Contains(go))
            {
                _destroyOnSceneLoad.Add(go);
            }
        }

        public void DontDestroyOnSceneLoad(GameObject go)
        {
            if (_destroyOnSceneLoad.Contains(go))
            {
                _destroyOnSceneLoad.Remove(go);
            }
        }

        static PersistentCanvas s_instance;
        HashSet<GameObject> _destroyOnSceneLoad = new HashSet<GameObject>();
        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // Each listed live object is destroyed and dropped from the set; entries that are
            // already destroyed compare equal to null and are kept.
            _destroyOnSceneLoad.RemoveWhere((GameObject go) =>
            {
                if (go != null)
                {
                    Destroy(go);
                    return true;
                }
                return false;
            });
        }

        static void Create()
        {
            // An existing scene CanvasScaler is used as the template for scaling settings.
            var sceneScaler = GameObject.FindObjectOfType<CanvasScaler>();

            GameObject persistentCanvasObj = new GameObject("Persistent Canvas");

            Canvas canvas = persistentCanvasObj.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            CanvasScaler scaler = persistentCanvasObj.AddComponent<CanvasScaler>();
            persistentCanvasObj.AddComponent<GraphicRaycaster>();
            if(sceneScaler == null) {
				scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
				// With no template, the current screen size becomes the reference, so the UI
				// starts at scale factor 1.
				scaler.referenceResolution = new Vector2(Screen.width, Screen.height);
            } else {
                scaler.uiScaleMode = sceneScaler.uiScaleMode;
                scaler.referenceResolution = sceneScaler.referenceResolution;
                scaler.matchWidthOrHeight = sceneScaler.matchWidthOrHeight;
                scaler.screenMatchMode = sceneScaler.screenMatchMode;
            }

            persistentCanvasObj.AddComponent<PersistentCanvas>();
        }

        void Awake()
        {
            if (s_instance == null)
            {
                s_instance = this;
            }
            else
            {
                Destroy(gameObject);
                return;
            }

            // Only the kept instance subscribes; OnDestroy unsubscribes only for that same
            // instance.
            DontDestroyOnLoad(gameObject);
            SceneManager.sceneLoaded += OnSceneLoaded;
        }


        void OnDestroy()
        {
            if (s_instance == this)
            {
                SceneManager.sceneLoaded -= OnSceneLoaded;
                s_instance = null;
            }
        }
    }
}
