/*
 * Gives access to the battle UI panels. Five of them are prefabs that are cloned as children of
 * this object the first time their property is read, and the clone is cached for later reads. The
 * settings and user info panels are used as serialized references without cloning. A caller
 * creates a panel simply by reading its property, and nothing is created until then.
 */
using Assets.Scripts.UI.ResultScreen;
using JetBrains.Annotations;
using UnityEngine;
using Assets.Scripts.UI.Options;

namespace Assets.Scripts.UI.Common
{
    public class UIPanelsController : MonoBehaviour
    {
        /// <summary>
        /// Serialized references used as the source for cloning. The matching private fields below
        /// hold the clones.
        /// </summary>
        [SerializeField] [UsedImplicitly] private UIFastFinishPanel fastFinishPanel;
        [SerializeField] [UsedImplicitly] private UIBattleSettingsPanel settingsPanel;
        [SerializeField] [UsedImplicitly] private UIUserInfoPanel userInfoPanel;
        [SerializeField] [UsedImplicitly] private UIWaitingPanel waitingPanel;
        [SerializeField] [UsedImplicitly] private FinishResultsMainPanel finishResultsMainPanel;
        [SerializeField] [UsedImplicitly] private UILinkNotificationWindow linkNotificationWindow;
        [SerializeField] [UsedImplicitly] private UIReportPlayerWindow reportPlayerWindow;

        private FinishResultsMainPanel finishResultsPanelInstance;
        private UIWaitingPanel waitingPanelInstance;
        private UIFastFinishPanel fastFinishInstance;
        private UILinkNotificationWindow linkNotificationWindowInstance;
        private UIReportPlayerWindow reportPlayerWindowInstance;

        public UIFastFinishPanel FastFinishPanel
        {
            get { return GetInstance<UIFastFinishPanel>(ref fastFinishInstance, fastFinishPanel); }
        }
        
        public UIWaitingPanel WaitingPanel
        {
            get { return GetInstance<UIWaitingPanel>(ref waitingPanelInstance, waitingPanel); }
        }

        public UIBattleSettingsPanel SettingsPanel
        {
            get { return settingsPanel; }
        }

        public FinishResultsMainPanel FinishGameResultsMainPanel
        {
            get { return GetInstance<FinishResultsMainPanel>(ref finishResultsPanelInstance, finishResultsMainPanel); }
        }

        public UILinkNotificationWindow LinkNotificationWindow
        {
            get
            {
                return GetInstance<UILinkNotificationWindow>(ref linkNotificationWindowInstance,
                    linkNotificationWindow);
            }
        }

        public UIReportPlayerWindow ReportPlayerWindow
        {
            get { return GetInstance<UIReportPlayerWindow>(ref reportPlayerWindowInstance, reportPlayerWindow); }
        }
        
        private T GetInstance<T>(ref T instance, T prefab) where T : MonoBehaviour
        {
            // Unity's null check also treats a destroyed clone as null, so a panel destroyed
            // elsewhere is cloned again on the next read. The false argument keeps the prefab's
            // local transform values under this object instead of preserving world position.
            if (instance == null)
            {
                instance = Instantiate(prefab, gameObject.transform, false);
            }
            return instance;
        }

        /// <summary>
        /// Forwards to the serialized user info panel, which is never cloned.
        /// </summary>
        public void ShowUserInfoPanel(string name, string characterType)
        {
            userInfoPanel.InitWithPlayerName(name, characterType);
        }
    }
}
