/*
 * Opens the next scene once a test resource shows that bundled content can be loaded. Start
 * launches a coroutine that tries to load resourceForTest from Resources and, on success, loads
 * nextSceneName. On failure it requests the external-storage read permission and retries after one
 * second whatever the answer, repeating until the test passes. Short progress markers are appended
 * to an optional debug text.
 */
using System;
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ScenesLoading
{
    public class FirstSceneLoader : MonoBehaviour
    {
#pragma warning disable 0649
        [SerializeField] [UsedImplicitly] private Text debugLogText;
        [SerializeField] [UsedImplicitly] private string nextSceneName = "init";
        [SerializeField] [UsedImplicitly] private string resourceForTest = "ObbTestResource";
#pragma warning restore 0649

        private void Start()
        {
            InerDebug("+start");
            LoadAsAndroid();
        }

        private void Update()
        {
        }


        private void LoadAsAndroid()
        {
            // Stopping first keeps only one load attempt running at a time.
            StopAllCoroutines();
            StartCoroutine(LoadSceneInCoroutine());
        }

        private IEnumerator LoadSceneInCoroutine(float delay = 0f)
        {
            // Realtime wait, so the delay is not affected by time scale.
            yield return new WaitForSecondsRealtime(delay);
            yield return null;

            if (TestByResource())
            {
                InerDebug("+load1");
                SceneManager.LoadScene(nextSceneName);
                yield break;
            }
            
            InerDebug("+check1");
            // The callback, not this coroutine, triggers the next attempt.
            AndroidPermissions.AndroidPermissionsHelper.CheckAndRequestPermissions("android.permission.READ_EXTERNAL_STORAGE", LoadMenuCallBack);
        }

        private void LoadMenuCallBack(bool permissionResult)
        {
            // The permission result is only logged; the retry below runs either way.
            InerDebug($"+P{permissionResult}");

            StopAllCoroutines();
            StartCoroutine(LoadSceneInCoroutine(1f));
        }

        private bool TestByResource()
        {
            // Any exception thrown while loading the resource counts as a failed test.
            try
            {
                var testByResource = Resources.Load(resourceForTest) as GameObject;

                if (testByResource == null)
                {
                    Debug.LogError($"OBB test failed! Can't get resource: {resourceForTest}");
                }

                return testByResource != null;
            }
            catch (Exception e)
            {
                Debug.LogError(e);

                return false;
            }
        }

        private void InerDebug(string text)
        {
            if (debugLogText == null)
                return;

            // Markers accumulate, so the text shows the full sequence of steps.
            debugLogText.text += text;
        }
    }
}
