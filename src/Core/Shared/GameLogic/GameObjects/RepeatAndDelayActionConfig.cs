/*
 * Describes a timed sequence: after an optional start delay, the Actions group runs RepeatCount
 * times, with optional pauses between passes and after each action, and then PostCreateActions run
 * once. The timing lives in the Progress iterator, which yields Unity WaitForSeconds instructions.
 */
using System.Collections;
using System.Collections.Generic;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;
using System;
using Core.Shared.GameLogic.Aspects.TrapAspects;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Desctiption action")]
    public class RepeatAndDelayActionConfig : ActionConfig
    {
        [SerializeField]
        [SerializeFieldName("Repeat Count", "Количество повторение группы действий. (Минимальное значение - 1) ")]
        public int RepeatCount = 1;

        [SerializeField]
        [SerializeFieldName("Actions", "Группа действий, которая будет выполняться RepeatCount раз.")]
        [Header("Action")]
        public ActionConfig[] Actions;

        [SerializeField]
        [SerializeFieldName("Start Delay", "Задержка перед выполнением первого действия (сек)")]
        [Header("Timing")]
        public float StartDelay;
        [SerializeField]
        [SerializeFieldName("Before Repeat Delay", "Задержка между повторениями (сек)")]
        public float BeforeRepeatDelay;
        [SerializeField]
        [SerializeFieldName("Before Actions Delay", "Задержка между самими действиями при выполнении.")]
        public float BeforeActionsDelay;

        [SerializeFieldName("BindingTarget", "Будем ли привязываться к объекту с проверкой на его существование")]
        [SerializeField]
        public bool BindingTarget;
        [SerializeFieldName("TargetInBinding", "Таргет к которому привязываемся и выполняем действие только при существовании объекта")]
        [SerializeField]
        public ContextSiftterIGameObjectConfig TargetInBinding;

        [SerializeField]
        [SerializeFieldName("Post Create Actions", "Действия после выполнения")]
        [Header("Other")]
        [ObjectIsCreated]
        public ActionConfig[] PostCreateActions;

        private IDisposable disposable;

        public override void Use(ProcessContext context)
        {
        }

        /// <summary>
        /// Meant to be driven as a Unity coroutine: each yield suspends it until the wait elapses,
        /// and with all delays at zero the whole sequence completes in one step.
        /// </summary>
        IEnumerator Progress(ProcessContext context) 
        {
            if (StartDelay > 0)
            {
                yield return new WaitForSeconds(StartDelay);
            }

            // Clamps the pass count to at least one, so a RepeatCount of 0 or below still runs the
            // group once; for example, RepeatCount -3 gives count 1.
            var count = Mathf.Max(1, RepeatCount);
            for (int i = 0; i < count; i++)
            {
                // Skipping this pause before the first pass leaves StartDelay as the only wait
                // ahead of it. For example, 3 repeats with BeforeRepeatDelay 2 put pauses before
                // passes two and three, adding 4 seconds.
                if (BeforeRepeatDelay > 0 && i > 0)
                {
                    yield return new WaitForSeconds(BeforeRepeatDelay);
                }

                foreach (var action in Actions)
                {
                    InvokeAction(context, action);
                    // This pause follows every action, including the last one of a pass, so it
                    // stacks with BeforeRepeatDelay before the next pass.
                    if (BeforeActionsDelay > 0)
                    {
                        yield return new WaitForSeconds(BeforeActionsDelay);
                    }
                }
            }

            InvokeActions(context, PostCreateActions);
        }

        private void OnDestroyTarget(IGameObject obj)
        {
            disposable.Dispose();
        }
    }
}
