/*
 * Action config holding two context sifters, one for a swarm object and one for its owner, plus
 * follow-up actions. Use has an empty body, so invoking this action changes nothing.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
  /// <summary>
  /// Устанавливает владельца для роя.
  /// </summary>
  [SerializeConfigInfo("Desctiption action")]
  [System.Serializable]
  public class SwarmSetOwnerActionConfig : ActionConfig
  {
    [SerializeField]
    public ContextSiftterIGameObjectConfig SwarmSubject;
    [SerializeField]
    public ContextSiftterIGameObjectConfig OwnerSubject;

    [SerializeField]
    [SerializeFieldName("Post Create Actions", "Действия после выполнения")]
    [ObjectIsCreated]
    public ActionConfig[] PostCreateActions;

    public override void Use(ProcessContext context)
    {
    }
  }
}
