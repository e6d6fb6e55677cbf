/*
 * Turns a target object into another object built from GameObjectConfig, over a duration taken
 * from a complex float value. Use first seeds TimeFloatData with MorphingTime and initializes
 * TimeComplexFloat for the root object's user. It then evaluates TargetObject, rejects user
 * objects, casts the target to IHasMorphing and calls Morph with the current time value and
 * MorphOption. The morphed object is added to the context before PostCreateActions run.
 * TimeComplexFloat is initialized before every check, so every exit path after that point releases
 * it.
 */
using System;
using Core.GameLogic.Morphing;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using JetBrains.Annotations;

namespace Core.GameLogic.GameObjects.ActionConfigs
{
    [Serializable]
    [SerializeConfigInfo("Экшен, превращает объект в другой объект")]
    [ItsCreateIGameObject]
    public class MorphObjectActionConfig : ActionConfig
    {
        [SerializeFieldName("TargetObject", "Сифтер для вытягивания объекта, который нужно морфировать")]
        [UnityEngine.SerializeField]
        public ContextSiftterIGameObjectConfig TargetObject;

        [UsedImplicitly]
        [SerializeFieldName("MorphingTime", "Время, в течение которого объект будет превращен")]
        [UnityEngine.SerializeField]
        public float MorphingTime;

        [UnityEngine.SerializeField]
        public HealthMigrationType HealthMigrationType;

        [UnityEngine.SerializeField]
        public HealthMigrationType HealthBackMigrationType;

        [UnityEngine.SerializeField]
        public GameObjectConfig GameObjectConfig;

        [SerializeFieldName("Post Create Actions", "Действия после создания обьекта")]
        [UnityEngine.SerializeField]
        [ObjectIsCreated]
        public ActionConfig[] PostCreateActions;

        [UnityEngine.SerializeField]
        [SerializeFieldName("MorphOption", "Опции при морфинге")]
        public MorphOption MorphOption;

        /// <summary>
        /// Instance state reused on every call; BaseValue is overwritten with MorphingTime before
        /// each initialization.
        /// </summary>
        public ComplexFloatData TimeFloatData = new ComplexFloatData();

        /// <summary>
        /// Shared per-config value object; it is initialized and released within a single Use call.
        /// </summary>
        public ComplexFloatValue TimeComplexFloat = new ComplexFloatValue(1f, true, null);

        public override void Use(ProcessContext processContext)
        {
            TimeFloatData.BaseValue = MorphingTime;
            // Initialization comes before the GameObjectConfig check, so that early return must
            // also call Release.
            TimeComplexFloat.InitializeValue(TimeFloatData, processContext.RootObject.UserId);

            if (GameObjectConfig == null)
            {
                Debug.LogError("GameObjectConfig can't be null");
                TimeComplexFloat.Release();
                return;
            }

            var target = TargetObject.Evaluate(processContext);

            // User objects are refused with an error log, so only non-user objects reach the
            // morphing cast.
            if (target.IsUserObject())
            {
                Debug.LogErrorSkills("You want Morph User object!");
                TimeComplexFloat.Release();
                return;
            }

            // Cast yields null when the target does not expose IHasMorphing, which is handled just
            // below.
            var morphingObject = target.Cast<IHasMorphing>();

            if (morphingObject == null)
            {
                Debug.LogError("TargetObject can't be morphing but he null!");
                TimeComplexFloat.Release();
                return;
            }

            // CurrentValue is read here, before the Release on the next line, and passed as the
            // morph duration.
            var morphedObject = morphingObject.Morph(GameObjectConfig, TimeComplexFloat.CurrentValue, MorphOption);
            TimeComplexFloat.Release();

            // Adding the result first lets PostCreateActions pull the morphed object from the same
            // context.
            processContext.Add(morphedObject);
            ActionConfig.InvokeActions(processContext, PostCreateActions);
        }
    }
}
