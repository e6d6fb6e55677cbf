/*
 * Holds a preview frame controller reference set in the inspector; its UpdateInGameUsers method
 * only logs an error message.
 */
using Assets.Scripts.UI.ResultScreen;
using Core;
using Core.Shared.GameLogic;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.UI.LoadingScreen
{
    public class UITeamPlayersShower : MonoBehaviour
    {
        [SerializeField]
        private UIPlayerPreviewFramesCtrl frameCtrl;

        private void UpdateInGameUsers()
        {
            Debug.LogError("REMOVEDD");
        }

        private void Start()
        {
        }
    }
}
