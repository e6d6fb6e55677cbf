/*
 * Adds a serialized array of circle indicators to the capture-point map handler.
 */
using UnityEngine;

namespace Assets.Scripts.UI.ResultScreen
{
    public class GameResultsMapHandlerWaterDefence : GameResultsMapHandler
    {
        [SerializeField] private GameResultsCPInfoHandler[] cpIndicators;
    }
}
