/*
 * Runs the tutorial step machine. Awake resets the shared static caches and stores the configured
 * first step. It then clears currentStep, so nothing runs until Start restores that step in a menu
 * state or a Configure method selects a different start step. Update advances only in the
 * Tutorial_Menu state while the network is reachable: it polls the current step's transitions,
 * then stops the old step and starts the new one.
 */
using UnityEngine;
using ClientSideTutorials.Scripts.Tutorial.Actions;
using System.Collections.Generic;

public class TutorialSystemCtrl : MonoBehaviour {
    public TutorialStep currentStep;
    public int resetBottomCPPointsCount;
    public int resetMiddleCPPointsCount;
    public int resetTopCPPointsCount;
    public TutorialStep resetBottomCapturePointStep;
    public TutorialStep resetMiddleCapturePointStep;
    public TutorialStep resetTopCapturePointStep;
    public TutorialStep abilitiesAndWeaponsTutorialStartStep;
    public TutorialStep towersAndReinforcementsTutorialStartStep;
    public TutorialStep characterUpgradeTutorialStartStep;

    public static bool playerUnlimitRage = false;
    TutorialStep _savedInitStep;
    // Use this for initialization
	void Awake () 
    {
        // Fresh lists, so references cached by a previous session are not looked up again.
        TutorialAction_UIElements.uiElements = new System.Collections.Generic.List<GameObject>();
        TutorialAction_GameObjects.savedObjects = new List<GameObject>();
        _savedInitStep = currentStep;
        // With currentStep null, Update returns immediately until Reset or a Configure method
        // assigns a step.
        currentStep = null;
	}

    public void Reset()
    {
        currentStep = _savedInitStep;
    }

    public void ConfigureForTowersAndReinforcementsTutorial()
    {
        // Unlike Start, the Configure methods do not call StartStep. Transition delays then count
        // from the step's last recorded start time, which is 0 if it was never started.
        currentStep = towersAndReinforcementsTutorialStartStep;
    }

    public void ConfigureForCharacterUpgradeTutorial()
    {
        currentStep = characterUpgradeTutorialStartStep;
    }

    public void ConfigureForAbilitiesAndWeaponsTutorial()
    {
        currentStep = abilitiesAndWeaponsTutorialStartStep;
    }

	void Start () 
    {
        // Only in a menu state is the saved first step restored and started here; otherwise
        // currentStep stays null.
        if (GameState.AnyMenuState())
        {
            Reset();
            if (currentStep != null)
            {
                currentStep.StartStep();
            }
            return;
        }
	}

    void Update()
    {
        if (currentStep == null)
        {
            return;
        }
        if (GameState.activeState != GameState.State.Tutorial && GameState.activeState != GameState.State.Tutorial_Menu)
        {
            return;
        }
        // While offline the step machine pauses, and it resumes with the same step once the
        // network is reachable.
        if (ReachabilityManager.GetNetworkReachability() == NetworkReachability.NotReachable)
        {
            return;
        }
        // Together with the check above, this means transitions advance only in the Tutorial_Menu
        // state.
        if (GameState.activeState == GameState.State.Tutorial)
        {
            return;
        }
        var nextStep = currentStep.UpdateTransitions();
        if (nextStep != null)
        {
            // The old step is stopped before the swap, and the new one is started only after it
            // becomes current.
            currentStep.StopStep();
            currentStep = nextStep;
            currentStep.StartStep();
        }
    }
}
