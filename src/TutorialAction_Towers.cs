/*
 * Sets up tower-related tutorial state when its step starts. It can replace the equipped tower
 * selection in UGUIEquipHandler. It then walks the addTowerLayers, buildTowers and modifyTurets
 * arrays in that order and hands each entry to its own handler. The remaining booleans and the
 * sell flags are serialized settings held alongside those arrays.
 */
using ClientSideTutorials.Scripts.Tutorial.Actions;
using Core.Shared.GameLogic.Aspects.Visual;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

public class TutorialAction_Towers : TutorialAction
{
    [System.Serializable]
    public class AddTowerLayerAction
    {
        public GameObject layerMesh;
        public int teamId;
        public bool visible;
    }
    [System.Serializable]
    public struct BuildTowerAction
    {
        public Tower.Type type;
        public Transform pos;
        public int team;
    }

    [System.Serializable]
    public struct ModifyTuret
    {
        public string turetObjName;
        public bool setRadius;
        public float radius;
        public bool setDamage;
        public float damage;
    }
    /// <summary>
    /// Static and not readonly, so the value is shared by all instances rather than set per action.
    /// </summary>
    public static string TUTORIAL_AI_ENEMY_PLAYER_ID = "#TUTORIAL_AI";
    public bool equipTowers;
    public Tower.Type[] towersToEquip;

    public bool clearAllTowerLayers;
    public AddTowerLayerAction[] addTowerLayers;

    public BuildTowerAction[] buildTowers;
    public ModifyTuret[] modifyTurets;
    public bool removeAllPlayerTowers;
    public bool removeAllEnemyTowers;
    public bool setCanSellTowers;
    public bool canSellTowers;

    public override void StartAction()
    {
        if (equipTowers)
        {
            SelectTowers();
        }
        // These arrays are iterated without null checks, so each must be non-null. A null array
        // throws here, and TutorialStep.StartStep then logs the exception.
        foreach (var action in addTowerLayers)
        {
            AddTowerLayer(action);
        }
        foreach (var action in buildTowers)
        {
            BuildTower(action);
        }
        foreach (var action in modifyTurets)
        {
            ModifyTuretImpl(action);
        }
        if (removeAllPlayerTowers)
        {
        }
        if (removeAllEnemyTowers)
        {
        }
    }

    private void ModifyTuretImpl(ModifyTuret action)
    {
		Debug.LogError("REMOVEDDD");
    }

    private void BuildTower(BuildTowerAction action)
    {
    }

    /// <summary>
    /// Rebuilds the selection from scratch, keeping the array order. InitAll runs only after the
    /// list is complete, so it sees the whole new selection.
    /// </summary>
    private void SelectTowers()
    {
        Tutorial.UGUI.UGUIEquipHandler.Instance.selectedTowers.Clear();
        foreach (var towerType in towersToEquip)
        {
            Tutorial.UGUI.UGUIEquipHandler.Instance.selectedTowers.Add(towerType);
        }
        Tutorial.UGUI.UGUIEquipHandler.Instance.InitAll();
    }

    private void AddTowerLayer(AddTowerLayerAction action)
    {

    }
}
