/*
 * Action that resolves a subject object from the process context and calls Activate on its
 * racoon-robot ultimate aspect. If the subject is a user object, it logs an error and stops; if
 * the aspect is missing, it returns without doing anything.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
  /// <summary>
  /// Команда объекту активировать ульту енота-робота
  /// </summary>
  [SerializeConfigInfo("Desctiption action")]
  [System.Serializable]
  public class RacoonRobotUltAspectActivateActionConfig : ActionConfig
  {
    [SerializeField]
    [SerializeFieldName("Subject Object", "Сифтер для вытягивания субъекта")]
    public ContextSiftterIGameObjectConfig SubjectObject;

    public override void Use(ProcessContext context)
    {
      var obj = SubjectObject.Evaluate(context);
      if (obj.IsUserObject())
      {
        Debug.LogErrorSkills("You want use User object!");
        return;
      }

      IRacoonRobotUltAspect racoonRobotUltAspect = obj.GetActiveAspect<IRacoonRobotUltAspect>();
      if (racoonRobotUltAspect == null) return;

      racoonRobotUltAspect.Activate();
    }
  }
}
