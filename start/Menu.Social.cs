using System;
using System.Collections.Generic;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The main menu's account and social part: the login panel, the settings with their account
    /// links, the friends and chat panels, the party and its invitations.
    /// </summary>
    public static partial class Program
    {
        /// <summary>
        /// Sets the serialized fields of the account and social objects that the scene file would hold.
        /// </summary>
        static partial void SetSocialSceneFields(Component component)
        {
            if (Game.GetType("UI.UGUI.ChatPanelBase").IsInstanceOfType(component))
            {
                // The chat panels find their message input among their children.
                Child(component.transform, "MessageInput").AddComponent<UnityEngine.UI.InputField>();
            }
            switch (component.GetType().FullName)
            {
                case "UI.UGUI.UserPanel":
                    component.gameObject.AddComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("AnimatorControllers/UserPanel");
                    break;
                case "UI.UGUI.SettingsPanel":
                    SetField(component, "accountTabPanel", AddChild(component, "UI.UGUI.LinkAccountPanel").gameObject);
                    SetField(component, "changeNameTabPanel", AddChild(component, "ChangeNameTabPanel").gameObject);
                    // The quality slider runs over the quality levels.
                    var quality = Child(component.transform, "graphicsQuality").AddComponent<UnityEngine.UI.Slider>();
                    SetField(quality, "m_MaxValue", (float)(QualitySettings.names.Length - 1));
                    SetField(component, "graphicsQuality", quality);
                    break;
                case "UI.UGUI.LinkAccountPanel":
                    // A row for each kind of account.
                    var rowType = Game.GetType("UI.UGUI.LinkedAccountUIHandler");
                    var accountTypes = Enum.GetValues(rowType.GetNestedType("LinkedAccountType"));
                    var rows = Array.CreateInstance(rowType, accountTypes.Length);
                    for (var i = 0; i < rows.Length; i++)
                    {
                        var row = AddChild(component, rowType.FullName);
                        SetField(row, "accountType", accountTypes.GetValue(i));
                        rows.SetValue(row, i);
                    }
                    SetField(component, "linkedAccountHandlers", rows);
                    break;
                case "UI.UGUI.FriendsPanel":
                    // The chat tabs: the public one shows; the room's and the private one wait to be chosen.
                    SetField(component, "publicChatPanel", AddChild(component, "UI.UGUI.PublicChatPanel").gameObject);
                    SetField(component, "roomChatPanel", AddChild(component, "UI.UGUI.RoomChatPanel", false).gameObject);
                    SetField(component, "privateChatPanel", AddChild(component, "UI.UGUI.PrivateChatPanel", false));
                    break;
                case "UI.UGUI.InvitationsPanel":
                    // The badge of an invitation, held hidden until one comes and copied for each.
                    SetField(component, "badge", Prefab("UI.UGUI.InviteHandler").gameObject);
                    break;
                case "UI.UGUI.HUD.ConfirmInputWindow":
                    SetTypedText(component, "input", "confirmInputLabel");
                    break;
                case "UI.UGUI.RedeemPanel":
                    SetTypedText(component, "couponeInput", "couponeCodeLabel");
                    break;
                case "UI.UGUI.MatchSlotsCharacters":
                    // The party's slots: the player's first, then the allies' (even) and the enemies' (odd), each
                    // showing its member with a copy of one handler prefab.
                    var slots = (System.Collections.IList)GetField(component, "slots");
                    var slotType = component.GetType().GetNestedType("SlotInfo");
                    var relations = component.GetType().GetNestedType("CharacterSlotTeamRelation");
                    var handler = Prefab("UI.UGUI.MatchSlotsCharacterUIHandler");
                    for (var i = 0; i < 6; i++)
                    {
                        var slot = Activator.CreateInstance(slotType);
                        SetField(slot, "slot", Child(component.transform, "Slot" + i).transform);
                        SetField(slot, "handlerPrefab", handler);
                        SetField(slot, "teamRelation", Enum.Parse(relations, i == 0 ? "Player" : i % 2 == 0 ? "Ally" : "Enemy"));
                        slots.Add(slot);
                    }
                    break;
                case "UI.UGUI.MatchSlotsCharacterUIHandler":
                    // The member's preview, hidden by its canvas group until shown; the kick button calls its own slot.
                    var preview = Child(component.transform, "characterRenderTexture");
                    preview.AddComponent<CanvasGroup>();
                    SetField(component, "characterRenderTexture", preview.AddComponent<UnityEngine.UI.RawImage>());
                    var kick = Child(component.transform, "kickBtn");
                    kick.AddComponent<UnityEngine.UI.Button>();
                    ButtonListener.Add(kick, component, "OnKick");
                    SetField(component, "kickBtn", kick);
                    SetField(component, "kickBtnImage", kick.AddComponent<UnityEngine.UI.Image>());
                    break;
                case "UI.UGUI.ChooseFriendPanel":
                    // A button with its label for each friend.
                    var friendButton = Child(Assets(), "FriendButton");
                    friendButton.AddComponent<UnityEngine.UI.Button>();
                    Child(friendButton.transform, "Label").AddComponent<UnityEngine.UI.Text>();
                    SetField(component, "friendButtonPrefab", friendButton);
                    break;
            }
        }

        /// <summary>
        /// An input field and the label that the code reads, as the scene holds them: the label is
        /// the field's text component, which shows what is typed.
        /// </summary>
        private static void SetTypedText(Component component, string inputName, string labelName)
        {
            var input = Child(component.transform, inputName).AddComponent<UnityEngine.UI.InputField>();
            input.textComponent = Child(input.transform, labelName).AddComponent<UnityEngine.UI.Text>();
            SetField(component, inputName, input);
            SetField(component, labelName, input.textComponent);
        }
    }
}
