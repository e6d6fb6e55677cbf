using UnityEngine;

namespace UI.UGUI.HUD
{
    /// <summary>
    /// Shows a warning at full opacity for showingTime seconds, then fades it out over hideTime and
    /// deactivates it.
    /// </summary>
    public class TemporaryWarning : MonoBehaviour
    {
        private CanvasGroup canvasGroup;
        public float showingTime = 3f;
        public float hideTime = 1f;
        private bool showing;
        float _startTime;

        public void Show()
        {
            // Calls while a parent is inactive are ignored, so the parent must already be active in
            // the hierarchy for Show to take effect.
            if (transform.parent != null && !transform.parent.gameObject.activeInHierarchy)
                return;
            
            showing = true;

            _startTime = Time.time;
             
            gameObject.SetActive(true);

            canvasGroup.alpha = 1f;
        }

        void Awake()
        {
            canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.alpha = 1f;
            // Starts hidden; Awake sets the alpha so a later Show begins fully opaque.
            gameObject.SetActive(false);
        }

        // Update is called once per frame
        void Update()
        {
            if (!showing)
                return;

            float elapsedTime = Time.time - _startTime;

            if (elapsedTime >= showingTime + hideTime)
            {
                showing = false;
                gameObject.SetActive(false);

                return;
            }

            //start hiding
            if (elapsedTime >= showingTime)
            {
                // Linear fade, e.g. with showingTime 3 and hideTime 1, 3.5 seconds in gives alpha
                // 0.5.
                canvasGroup.alpha = 1f - (elapsedTime - showingTime) / hideTime;
            }
        }
    }
}
