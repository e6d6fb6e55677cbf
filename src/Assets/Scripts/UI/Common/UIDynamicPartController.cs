/*
 * On Awake, finds the first UILocationParts entry whose scene type equals the last scene type
 * reported by the scenes manager. It loads each of that entry's parts as a prefab from Resources
 * under "UIDynamicParts/" and parents the clones to their holders. Only then does it call
 * InitMinimapControllerAccess on a UIBattleManager found in a parent, so that call always comes
 * after the parts for the scene exist.
 */
using Core.ScenesLoading;
using UnityEngine;

namespace Assets.Scripts.UI.Common
{
    public class UIDynamicPartController : MonoBehaviour
    {
        [SerializeField] private UILocationParts[] locationParts;

        void Awake()
        {
            SceneType lastSceneType = Core.Client.ScenesManager.GetLastSceneType();
            for (int i = 0; i < locationParts.Length; i++)
            {
                if (locationParts[i].SceneType == lastSceneType)
                {
                    var dynamicParts = locationParts[i].Parts;
                    for (int j = 0; j < dynamicParts.Length; j++)
                    {
                        SetParent(dynamicParts[j]);
                    }

                    // Only the first matching entry is used. With no match nothing is
                    // instantiated, but the battle manager step below still runs.
                    break;
                }
            }

            UIBattleManager uiBattleManager = GetComponentInParent<UIBattleManager>();
            if (uiBattleManager == null)
                return;
            
            uiBattleManager.InitMinimapControllerAccess();
        }

        private void SetParent(UIDynamicPart dynamicPart)
        {
            var resource = Resources.Load<GameObject>("UIDynamicParts/" + dynamicPart.PrefabName);
            var instanceObject = Instantiate(resource);
            if(dynamicPart.SwitchPrefabParentOnHolder)
            {
                // Passing false keeps the clone's local values under the holder rather than its
                // world position. With SwitchPrefabParentOnHolder set, the clone keeps its prefab
                // layout and the position override below is skipped.
                instanceObject.transform.SetParent(dynamicPart.Holder, false);
                return;
            }
            instanceObject.transform.SetParent(dynamicPart.Holder, false);
            if(dynamicPart.ChangePrefabPosition)
            {
                (instanceObject.transform as RectTransform).anchoredPosition = dynamicPart.PrefabPosition;
            }
        }
    }
}
