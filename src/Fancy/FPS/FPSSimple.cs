/*
 * Shows a frames-per-second readout under the name of the active graphics API. Update counts
 * frames and, once more than _updateInterval seconds of real time have passed, turns the count
 * into a whole FPS value, takes its text from a cache and sets its color. OnGUI then draws the
 * latest values inside _drawRect. Awake has to run first, because it builds the cache and styles
 * and fixes the drawing position.
 */
using UnityEngine;

namespace Fancy.FPS {
    public class FPSSimple : MonoBehaviour {
        [SerializeField] private float _updateInterval  = 0.5f;
        [SerializeField] private int   _maxFps          = 99;
        [SerializeField] private bool  _dontDestroy     = false;
        [SerializeField] private Rect  _drawRect        = new Rect(10, 20, 160, 60);
        [SerializeField] private int   _drawFontSize    = 20;
        [SerializeField] private bool  _rightAlign      = false;

        [System.Serializable]
        public struct ColorScheme {
            public Color color;
            public int   higherThanFPS;
        }

        /// <summary>
        /// SetStyleColor uses the first entry whose threshold is strictly below the FPS, so entries
        /// must stay ordered from the highest threshold to the lowest.
        /// </summary>
        [SerializeField, Tooltip("The color scheme.")] private ColorScheme[] coloring = new ColorScheme[] {
            new ColorScheme { color = new Color(192f / 255, 1, 1),      higherThanFPS = 60 },
            new ColorScheme { color = Color.green,                      higherThanFPS = 45 },
            new ColorScheme { color = Color.yellow,                     higherThanFPS = 30 },
            new ColorScheme { color = new Color(1, 153f / 255, 0),      higherThanFPS = 15 },
            new ColorScheme { color = Color.red,                        higherThanFPS = 0 }
        };

        private int             _frames;
        private float           _lastInterval;
        private GUIStyle        _defaultStyle = new GUIStyle();
        private GUIStyle        _fpsStyle     = new GUIStyle();
        private string          _graphicsDevice;
        private string          _fpsText;
        private string[]        _fpsTextCache;

        //--------------------------------------- Unity functions

        void Awake() {
            // Holds the strings for 0 through _maxFps, so any higher rate is shown as _maxFps.
            int cacheLen = _maxFps + 1;
            _fpsTextCache = new string[cacheLen];
            for (int i = 0; i < cacheLen; i++) {
                _fpsTextCache[i] = i.ToString();
            }

            _defaultStyle.fontSize = _fpsStyle.fontSize = _drawFontSize;
            _defaultStyle.normal.textColor = Color.white;

            _graphicsDevice = SystemInfo.graphicsDeviceType.ToString();

            if (_dontDestroy) {
                DontDestroyOnLoad(gameObject);
            }

            if (_rightAlign) {
                // Mirrors the left margin onto the right edge, e.g. width 1920, x 10, rect width
                // 160 gives x 1750; this runs only once, so later resolution changes are not
                // followed.
                _drawRect.x = Screen.width - _drawRect.x - _drawRect.width;
            }
        }

        void Update() {
            ++_frames;
            var now = Time.realtimeSinceStartup;
            if (now > _lastInterval + _updateInterval) {
                // For example, 31 frames over 0.52 s gives 59.6, which is floored to 59.
                var FPS = Mathf.FloorToInt(_frames/(now - _lastInterval));
                _fpsText = FPS < _fpsTextCache.Length ? _fpsTextCache[FPS] : _fpsTextCache[_fpsTextCache.Length - 1];
                _frames = 0;
                SetStyleColor(_fpsStyle, FPS);
                _lastInterval = Time.realtimeSinceStartup;
            }
        }

        void OnGUI() {
            GUILayout.BeginArea(_drawRect);
            GUILayout.Label(_graphicsDevice, _defaultStyle);
            GUILayout.BeginHorizontal();
            GUILayout.Label("FPS:", _defaultStyle);
            GUILayout.Label(_fpsText, _fpsStyle);
            GUILayout.EndHorizontal();
            GUILayout.EndArea();
        }

        void SetStyleColor(GUIStyle style, int FPS) {
            // An FPS of exactly 60 is not above 60, so it gets green; an FPS of 0 matches no entry
            // and keeps the previous color.
            for (int i = 0; i < coloring.Length; i++) {
                if (FPS > coloring[i].higherThanFPS) {
                    style.normal.textColor = coloring[i].color;
                    break;
                }
            }
        } 
    }
}
