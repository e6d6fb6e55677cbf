/*
 * Shows the team death match victory rules before a tutorial battle; on OK it sets the match type
 * to DeathMatch, reports a tutorial metric and runs the stored callback once. A static Instance
 * points at the live window from Awake until OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Core;
using Core.Matchmaking;
using MatchTypeHandler = Core.MatchTypeHandler;
using Core.Metrica;
using Core.Sounds;
using Tutorial.DynamicTutorial;
using UI.UGUI;

public class StartDeathMatchForestTutorialWindow : MonoBehaviour
{
    public static StartDeathMatchForestTutorialWindow Instance;

    [SerializeField] protected Text message;

    private Action savedCallback;

    [SerializeField] private bool launchProcessTutorial;

    public void ShowWindow(Action confirmationCallback)
    {
        savedCallback = confirmationCallback;
        message.text = Localization.Get("tutorial_schematic_rules_tdm_victory_conditions");
        gameObject.SetActive(true);
        
        // Opening this window stops any running dynamic tutorials.
        DynamicTutorialsController.Instance.StopAllTutorials();
    }

    public void OnButtonOkPressed()
    {
        MatchTypeHandler.CurrentMatchTypeHandler.SetMatchType(MatchType.DeathMatch);
       
        Metrica.ReportEventTutorial("09_to_battle_button");
        
        if (savedCallback != null)
        {
            savedCallback();
        }

        // Cleared so a second press cannot run the same callback again.
        savedCallback = null;
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    private void Awake()
    {
        Instance = this;
        
        if (launchProcessTutorial)
        {
            TutorialManager.ProcessTutorials();
        }
    }
}
