/*
 * Static access point to the active battle UI. Generate starts a coroutine that waits, checking
 * once per frame, until a UIController has run Awake. It then instantiates the battle manager
 * prefab, but only if no UI is active yet. OnDestroy destroys the active UI component and clears
 * the reference, so a later Generate creates a new one.
 */
using System.Collections;
using static Core.SharedSingletons;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.UI.Common
{
    public class UIController : MonoBehaviour
    {
        [SerializeField] private UIBattleManager uiBattleManager;

        private static IUIController activeUi;
        private static UIController instance;

        public static IUIController Instance
        {
            get { return activeUi; }
        }

        private void Awake()
        {
            instance = this;
        }

        public static void Generate()
        {
            CoroutinesController.StartSimpleCoroutine(WaitAndGenerateUI());
        }

        private void GenerateUI()
        {
            if (activeUi == null)
            {
                var cu = Object.Instantiate(uiBattleManager);
                // Instantiate adds a clone suffix to the name; this restores the prefab's name.
                cu.name = uiBattleManager.name;
                activeUi = cu;
            }
        }

        private static IEnumerator WaitAndGenerateUI()
        {
            while (instance == null)
            {
                yield return null;
            }

            instance.GenerateUI();
        }

        private void OnDestroy()
        {
            if (activeUi != null)
            {
                Destroy((MonoBehaviour)activeUi);
            }

            activeUi = null;
        }
    }
}
