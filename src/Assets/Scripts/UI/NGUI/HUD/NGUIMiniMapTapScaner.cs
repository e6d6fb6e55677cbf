/*
 * Keeps a list of minimap action areas, each linking a world object to its minimap icons and a tap
 * radius. It also converts between an area and a text message of the form "<PlayFabId>-<area
 * number>". The static lookups read the list through sharedInstance, which Start sets, so they can
 * run only after some instance has started. Messages built by ToString are split back into a
 * player id and an area type by PlayerIdFromMessage and AreaTypeFromMessage.
 */
namespace Assets.Scripts.UI.NGUI.HUD
{
	using SolleTia.BackEnd;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    
    public class NGUIMiniMapTapScaner : MonoBehaviour
    {
        /// <summary>
        /// The numeric values 0 to 5 are what ToString writes and AreaTypeFromMessage casts back,
        /// so reordering the entries changes how existing messages decode.
        /// </summary>
        [Serializable]
        public enum ActionAreaType
        {
            Team0Base = 0,
            Team1Base,
            CapturePointMiddle,
            CapturePointBottom,
            CapturePointTop,
            Undefined
        }

        [Serializable]
        public enum ActionIconType
        {
            Defence = 0,
            Attack,
            None
        }
        
        public UnityEngine.Camera camera;

        private bool _isPressed;

        /// <summary>
        /// realWorldObject is the world-space anchor, and distance is the tap radius in world units
        /// that AreaTapped compares against.
        /// </summary>
        [Serializable]
        public class MinimapActionArea
        {
            public string actionAreaID;
            public NGUIMiniMapTapScaner.ActionAreaType areaType;
            public GameObject realWorldObject;
            public GameObject minimapActionIconObject;
            public GameObject minimapReversedActionIconObject;
            public GameObject minimapPlaceholderIconObject;
            public GameObject minimapReversedPlaceholderIconObject;
            public float distance;

            /// <summary>
            /// Returns true when the point from WorlCoordinatesFromMouseClick lies strictly closer
            /// than distance to realWorldObject. For example, a point 3 units away with distance 5
            /// counts, and one exactly 5 away does not.
            /// </summary>
            public bool AreaTapped()
            {
                Vector3 clickedPosition = WorlCoordinatesFromMouseClick();
                return Vector3.Distance(clickedPosition, realWorldObject.transform.position) < distance;
            }

            /// <summary>
            /// Takes the same measurement as AreaTapped but skips the threshold. realWorldObject
            /// must be assigned, or this throws.
            /// </summary>
            public float DistanceFromTappedArea()
            {
                Vector3 clickedPosition = WorlCoordinatesFromMouseClick();
                return Vector3.Distance(clickedPosition, realWorldObject.transform.position);
            }

            /// <summary>
            /// Base area types log an error first, but every type still returns
            /// minimapActionIconObject's position.
            /// </summary>
            public Vector3 MinimapActionIconPosition()
            {
                if (areaType == ActionAreaType.Team0Base || areaType == ActionAreaType.Team1Base)
                {
                    Debug.LogError("REMOVED THIS CLASS");
                }
                return minimapActionIconObject.transform.position;
            }

            public Vector3 MinimapPlaceholderIconPosition()
            {
                if (areaType == ActionAreaType.Team0Base || areaType == ActionAreaType.Team1Base)
                {
                    Debug.LogError("REMOVED THIS CLASS");
                }
                return minimapPlaceholderIconObject.transform.position;
            }

            /// <summary>
            /// Logs an error and returns None.
            /// </summary>
            public ActionIconType GetActionIconType()
            {
                var type = ActionIconType.None;
                Debug.LogError("REMOVED THIS CLASS");
                return type;
            }

            /// <summary>
            /// Builds the message key from the player's id and the area's number, e.g.
            /// CapturePointTop becomes "&lt;id&gt;-4". Undefined gives an empty string. If the id
            /// itself contains '-', splitting yields three parts, and both parsers below then treat
            /// the message as unparseable.
            /// </summary>
            public override string ToString()
            {
                if (areaType == ActionAreaType.Undefined)
                {
                    return string.Empty;
                }
                return PlayFabCtrl.PlayFabId + "-" + (int) areaType;
            }
        }

        public List<MinimapActionArea> actionAreas = new List<MinimapActionArea>();

        /// <summary>
        /// Returns the first listed area whose type matches the parsed message, or null if none
        /// matches. A malformed message parses as Undefined and therefore matches only an area
        /// typed Undefined.
        /// </summary>
        public static MinimapActionArea ActionAreaFromMessage(string message)
        {
            var areaType = AreaTypeFromMessage(message);
            foreach (var actionArea in sharedInstance.actionAreas)
            {
                if (actionArea.areaType == areaType)
                {
                    return actionArea;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns Vector3.zero when no area of that type is listed, which looks the same as a real
        /// icon at the origin.
        /// </summary>
        public static Vector3 PlaceholderPositionFromAreaType(ActionAreaType areaType)
        {
            foreach (var actionArea in sharedInstance.actionAreas)
            {
                if (actionArea.areaType == areaType)
                {
                    return actionArea.MinimapPlaceholderIconPosition();
                }
            }

            return Vector3.zero;
        }

        /// <summary>
        /// Accepts exactly two '-'-separated parts. "abc-2" gives "abc", while "abc" or "a-b-2"
        /// give an empty string.
        /// </summary>
        public static string PlayerIdFromMessage(string message)
        {
            var messageComponents = message.Split(new[] { '-' });
            if (messageComponents.Count() == 2)
            {
                return messageComponents[0];
            }

            return string.Empty;
        }

        /// <summary>
        /// The second part is parsed and cast without a range check, so "abc-9" yields an
        /// ActionAreaType with no named member. "abc-x" makes int.Parse throw a FormatException.
        /// </summary>
        public static ActionAreaType AreaTypeFromMessage(string message)
        {
            var messageComponents = message.Split(new[] { '-' });
            if (messageComponents.Count() == 2)
            {
                return (ActionAreaType) int.Parse(messageComponents[1]);
            }

            return ActionAreaType.Undefined;
        }

        /// <summary>
        /// Set by whichever instance ran Start most recently. The static lookups throw a
        /// NullReferenceException while it is still null.
        /// </summary>
        public static NGUIMiniMapTapScaner sharedInstance;

        public void OnClick()
        {
           
        }

        private void OnPress(bool isPressed)
        {
            
        }

        void Start()
        {
            sharedInstance = this;
        }

        void Update()
        {

        }

        void CameraRepos()
        {

        }

        /// <summary>
        /// Returns Vector3.zero, so AreaTapped and DistanceFromTappedArea measure from the world
        /// origin.
        /// </summary>
        public static Vector3 WorlCoordinatesFromMouseClick()
        {
            return Vector3.zero;
        }
    }
}
