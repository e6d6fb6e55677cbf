/*
 * Copies one object's team onto another through their active ITeamAspect. The two variants differ
 * only in how they find the objects. SetTeamFromObjectActionConfig evaluates two sifters, while
 * SetTeamObjectToObjectActionConfig reads context entries keyed by the decimal strings of two
 * integer ids.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Выставляет обьекту команду другого обьекта")]
    public class SetTeamFromObjectActionConfig : ActionConfig
    {
        [SerializeField]
        [SerializeFieldName("Siftter From", "Сифтер обьекта чья команда будет взята")]
        public ContextSiftterIGameObjectConfig From;

        [SerializeField]
        [SerializeFieldName("Siftter To", "Сифтер обьекта кому будет выставлена новая команда")]
        public ContextSiftterIGameObjectConfig To;

        public override void Use(ProcessContext context)
		{
			var from = From.Evaluate(context);
			var to = To.Evaluate(context);
			// The null-conditional calls let a null object reach the same check as a missing team
			// aspect instead of throwing.
			var teamFrom = from?.GetActiveAspect<ITeamAspect>();
			var teamTo = to?.GetActiveAspect<ITeamAspect>();

			// If either side lacks a team aspect, an error is logged and the destination team is
			// left unchanged.
			if (teamFrom == null || teamTo == null)
			{
				Debug.LogError("Can't get team from any object!");
				return;
			}

			teamTo.Team= teamFrom.Team;
        }
        
    }

    [Serializable]
    [SerializeConfigInfo("Выставляет обьекту команду другого обьекта")]
    public class SetTeamObjectToObjectActionConfig : ActionConfig
    {
        [SerializeField]
        [SerializeFieldName("From", "Тот, чья тима будет взята")]
        [ShowObjectId] public int From;

        [SerializeField]
        [SerializeFieldName("To", "Тот кому будет выставлена новая тима")]
        [ShowObjectId] public int To;

        public override void Use(ProcessContext context)
        {

	        // Integer ids become context keys through ToString, so From 2, for example, reads
	        // entry "2". The checks below handle a null object or aspect in the same way as the
	        // sifter variant.
	        var from = context.Get<IGameObject>((From).ToString());
            var to = context.Get<IGameObject>((To).ToString());
            var teamFrom = from?.GetActiveAspect<ITeamAspect>();
			var teamTo = to?.GetActiveAspect<ITeamAspect>();
            
            if(teamFrom == null || teamTo == null)
            {
                Debug.LogError("Can't get team from any object!");
                return;
            }

            teamTo.Team= teamFrom.Team;

        }


    }
}
