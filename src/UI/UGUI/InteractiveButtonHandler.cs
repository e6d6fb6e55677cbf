/*
 * Groups buttons so that a whole group can be made non-interactable at once. Static dictionaries
 * map each group to its registered handlers and to its on/off state, and a group nobody has set
 * defaults to on. A handler registers in Awake, and a button is interactable only when both its
 * own IsEnabled flag and its group's state are true. Clear forgets all registrations and states.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UI;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace UI.UGUI
{
    [RequireComponent(typeof(Button))]
    public class InteractiveButtonHandler : MonoBehaviour
    {
        [Serializable]
        public enum InteractiveButtonGroup
        {
            Default = 0,
            MatchButtons = 1,
        }

        /// <summary>
        /// Chooses the group this button joins; it is read when Awake registers the button.
        /// </summary>
        [SerializeField] public InteractiveButtonGroup buttonGroup = InteractiveButtonGroup.Default;
        
        private static readonly Dictionary<InteractiveButtonGroup, HashSet<InteractiveButtonHandler>>
	        mainDictionary = new Dictionary<InteractiveButtonGroup, HashSet<InteractiveButtonHandler>
	        >();

        private static readonly Dictionary<InteractiveButtonGroup, bool> stateDictionary = new Dictionary<InteractiveButtonGroup, bool>();

        private bool _isEnabled = true;

        private Button button;

        private bool activated;

        public static void Clear()
        {
	        mainDictionary.Clear();
	        stateDictionary.Clear();
        }

        /// <summary>
        /// Reading a group that has never been set stores and returns true.
        /// </summary>
        public static bool GetGroupState(InteractiveButtonGroup group)
        {
            if (!stateDictionary.ContainsKey(group))
            {
                stateDictionary.Add(group, true);
			}
			return stateDictionary[group];
        }

        /// <summary>
        /// Buttons are refreshed only when the group is first created or its value actually
        /// changes.
        /// </summary>
        public static void SetGroupState(InteractiveButtonGroup group, bool value)
        {
            if (!stateDictionary.ContainsKey(group))
            {
	            stateDictionary.Add(group, value);
            }
            else
            {
                if (stateDictionary[group] == value)
                {
                    return;
				}

				stateDictionary[group] = value;
            }
			UpdateGroupButtons(group);
		}

        private static HashSet<InteractiveButtonHandler> GetGroupSet(InteractiveButtonGroup group)
        {
	        if (!mainDictionary.ContainsKey(group))
	        {
		        mainDictionary.Add(group, new HashSet<InteractiveButtonHandler>());
	        }
	        return mainDictionary[group];
		}

        private static void UpdateGroupButtons(InteractiveButtonGroup group)
        {
	        bool needclean = false;
	        var groupState = GetGroupState(group);

			// Unity's null check also catches destroyed handlers. They are removed after the loop,
			// because the set cannot be changed while it is being enumerated.
			foreach (var handler in GetGroupSet(group))
			{
				if (handler == null)
				{
					needclean = true;
					continue;
				}
	            handler.SetButtonValue(groupState);
	        }
            if (needclean)
            {
				GetGroupSet(group).RemoveWhere(handler => handler == null);
            }
        }

        public bool IsEnabled
        {
	        get { return _isEnabled; }
	        set
	        {
		        _isEnabled = value;
				// Calling OnEnable reapplies the combined flag immediately.
				OnEnable();
	        }
        }

		/// <summary>
		/// Allows registration before Unity's own Awake has run; a repeated Awake leaves only one
		/// entry in the set.
		/// </summary>
		public void Initialize()
        {
	        Awake();
        }

        private void SetButtonValue(bool value)
        {
            // Ignored until Awake has run, so a handler never touches the button before
            // GetComponent has been called.
            if (!activated)
            {
                return;
            }
            if (button == null)
            {
                Awake();
			}
			button.interactable = IsEnabled && value;
        }

		[UsedImplicitly]
		private void Awake()
        {
	        button = GetComponent<Button>();
	        GetGroupSet(buttonGroup).Add(this);
            activated = true;
        }

        [UsedImplicitly]
		private void OnEnable()
        {
	        SetButtonValue(GetGroupState(buttonGroup));
        }

        [UsedImplicitly]
		private void OnDestroy()
        {
 
        }
	}
	}
