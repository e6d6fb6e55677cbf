/*
 * Instantiates the victory prefab when the session is won and the wasted prefab otherwise, as a
 * child of this object. The sprite check stops later enables from adding more copies.
 */
using UnityEngine;

namespace Assets.Scripts.UI.ResultScreen
{
   public class GameResultsResultHandler : MonoBehaviour
   {
      [SerializeField]
      private GameObject victoryPrefab;
      [SerializeField]
      private GameObject wastedPrefab;
      private GameObject sprite;

      private void OnEnable()
      {
         Show();
      }

      private void Show()
      {
         if (sprite)
            return;

         var prefab = Core.Client.Game.Data.ModeData.SessionFinisher.IsGameWinned ? victoryPrefab : wastedPrefab;
         sprite = Instantiate(prefab, transform);
      }
   }
}
