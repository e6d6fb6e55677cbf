/*
 * Contracts for UI parts. One kind of object announces through an event when it should be
 * released. Pooled objects are told when they are taken and when they are released. The battle UI
 * controller exposes the minimap, the movement and firing joysticks, and calls that switch between
 * screens and panels.
 */
using System;

namespace Assets.Scripts.UI.Common
{
    public interface IAutoReleasable<T>
    {
        event Action<T> OnNeedRelease;
    }

    public interface IPoolObject
    {
        void OnTake();

        void OnRelease();
    }

    public interface IUIController
    {
        Assets.Scripts.UI.MiniMap.UIMiniMapController MiniMapController { get; }

        Assets.Scripts.UI.PlayerControll.IJoystick MovementJoystick { get; }

        Assets.Scripts.UI.PlayerControll.IJoystick FiringJoystick { get; }

        void ShowWaitingPlaceScreen();

        void ShowBattleUI();

        void ExitToMainMenu();

        void ShowAnnouncement(short userId, Core.GameLogic.InGameMessages.SpecialKillMessageType type, Core.Team team);

        void ShowFastFinishPanel(string playePlayFabId, float timeout);

        void ShowFastFinishResultPanel(bool fastFinishConfirmed, int teamId);

        void HideBattleUI();
    }
}
