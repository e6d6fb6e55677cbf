/*
 * Debug overlay drawn with immediate-mode GUI. Every OnGUI pass lays out a column of 50-pixel-high
 * buttons. Each click changes the canvas scaler's reference pixels per unit, enables or disables
 * the canvas, toggles the minimap and HUD objects, or sets the CanShowText and DisableIndicators
 * flags. The flags are only stored here and are exposed to other code through the static Instance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Common
{
    public class UITestPerformance : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Start, so it stays null until this component has started. With several
        /// instances, the last one to start wins.
        /// </summary>
        public static UITestPerformance Instance;

        [SerializeField]
        private Canvas canvas;
        [SerializeField]
        private CanvasScaler canvasScaler;
        [SerializeField]
        private GameObject miniMap;
        [SerializeField]
        private GameObject hud;

        /// <summary>
        /// Both flags start false until a button sets them.
        /// </summary>
        public bool CanShowText { get; set; }
        public bool DisableIndicators { get; set; }

        private void Start()
        {
            Instance = this;
        }

        private void OnGUI()
        {
            // GUILayout.Button returns true only in the pass where the click happens, so each
            // setting is applied once per click.
            if (GUILayout.Button("50 PPU",GUILayout.Height(50)))
            {
                canvasScaler.referencePixelsPerUnit = 50;
            }
            if (GUILayout.Button("100 PPU", GUILayout.Height(50)))
            {
                canvasScaler.referencePixelsPerUnit = 100;
            }
            if (GUILayout.Button("200 PPU", GUILayout.Height(50)))
            {
                canvasScaler.referencePixelsPerUnit = 200;
            }
            if (GUILayout.Button("Disable canvas", GUILayout.Height(50)))
            {
                canvas.enabled = false;
            }
            if (GUILayout.Button("Enable canvas", GUILayout.Height(50)))
            {
                canvas.enabled = true;
            }
            if (GUILayout.Button("Disable text", GUILayout.Height(50)))
            {
                CanShowText = false;
            }
            if (GUILayout.Button("Enable text", GUILayout.Height(50)))
            {
                CanShowText = true;
            }
            // This button pairs hiding the minimap object with setting DisableIndicators, and the
            // next button undoes both.
            if (GUILayout.Button("Disable indicators and minmap", GUILayout.Height(50)))
            {
                miniMap.SetActive(false);
                DisableIndicators = true;
            }
            if (GUILayout.Button("Enable indicators and minmap", GUILayout.Height(50)))
            {
                miniMap.SetActive(true);
                DisableIndicators = false;
            }
            if (GUILayout.Button("Enable hud", GUILayout.Height(50)))
            {
                hud.SetActive(true);
            }
            if (GUILayout.Button("Disable hud", GUILayout.Height(50)))
            {
                hud.SetActive(false);
            }
        }
    }
}
