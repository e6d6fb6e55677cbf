/*
 * Spawns the tutorial player character and the colonel. The player config is chosen by the
 * character id selected in PlayFabEquipmentCtrl, or defaultCharacterName, prefixed with
 * "Tutorial-". The player becomes a tutorial target and the unit of TutorialControlHandler, while
 * the colonel is only created and initialized.
 */
using System.Linq;
using ClientSideTutorials.Scripts.Tutorial.Elements;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using SolleTia.BackEnd;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialGenerateCharacterAction : TutorialAction
    {
	    [SerializeField] private Transform spawnPosition;
	    [SerializeField] private GameObjectConfig[] charactersConfigs;
	    [SerializeField] private GameObjectConfig  colonelConfig;
	    [SerializeField] private Transform colonelTransform;
	    
	    [SerializeField] private string defaultCharacterName = "Character-Scout";
	    public override void StartAction()
	    {
		    var characterName = PlayFabEquipmentCtrl.SelectedCharacter;
		    if (string.IsNullOrEmpty(characterName))
		    {
			    characterName = defaultCharacterName;
		    }
		    
		    // For example "Character-Scout" becomes "Tutorial-Character-Scout", matched against
		    // each config's PlayFabId.
		    characterName = $"Tutorial-{characterName}";
		    var playerConfig = charactersConfigs
			    .Where(e => e.PlayFabId.Equals(characterName))
			    .FirstOrDefault();
		    
		    if (playerConfig == null)
		    {
			    // Falls back to the first config, so charactersConfigs must not be empty.
			    playerConfig = charactersConfigs[0];
		    }
		    
		    GameObject go = new GameObject();
		    go.transform.position = spawnPosition.position;

		    var monoGo = go.AddComponent<StandaloneGameObject>();
		    monoGo.Initialize(playerConfig);
		    TutorialTargetingController.Instance.AddTarget(go.GetComponent<IGameObject>());
		    // Later steps read this unit back through TutorialControlHandler.Instance.Unit.
		    TutorialControlHandler.Instance.SetUnit(go.GetComponent<IGameObject>());
		    
		    GameObject colonel = new GameObject();
		    colonel.transform.position = colonelTransform.position;

		    var monoColonel = colonel.AddComponent<StandaloneGameObject>();
		    monoColonel.Initialize(colonelConfig);
	    }
    }
}
