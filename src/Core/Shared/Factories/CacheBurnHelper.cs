/*
 * Preloads particle effects once a current user with an in-game user object exists. It walks the
 * equipment aspects in the mode's object container and gathers their skill configs, aspect configs
 * and the custom equipment aspect configs of their reinforcements and towers, then scans those
 * configs by reflection for ParticleConfig assets. Every ParticleConfig found gets particle
 * objects created through the particle factory, and all of them are then handed to SendToCache.
 * StartClient only launches the coroutine, and foundParticles is static, so it is shared by every
 * run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.Visual.Particles;
using Core.Sounds;
using Core.Visual.Particles;
using UnityEngine;

namespace Core.Shared.Factories
{
    public static class CacheBurnHelper
    {
        /// <summary>
        /// Nothing in this class clears this list, so configs found in an earlier run stay in it
        /// and are precreated again on the next run.
        /// </summary>
        static List<ParticleConfig> foundParticles = new List<ParticleConfig>();
        /// <summary>
        /// Passed to MathHelper.Iterate for each found ParticleConfig when particle objects are
        /// created.
        /// </summary>
        const int COUNT_PRECREATED_PARTICLES = 2;

        public static void StartClient()
        {
            SharedSingletons.CoroutinesController.StartSimpleCoroutine(StartingProccess());
        }

        private static IEnumerator StartingProccess()
        {
            // Checks once per frame, breaking out only when a current user exists and its in-game
            // user object is non-null; the null-conditional chain treats a missing model as not
            // ready yet.
            while (true)
            {
                while (!Client.Game.Data.Users.HasCurrent)
                    yield return null;
                var currentUser = Client.Game.Data.Users.GetCurrent();
                var userObject = currentUser?.InGameUserModel?.GetUserObject();
                if (userObject != null)
                    break;
                yield return null;
            }
            Debug.Log("Прелоад партиклов...");
            IEnumerable<SkillConfig> skilsConfigs = new List<SkillConfig>();
            IEnumerable<GameObjectConfig> allObjects = new GameObjectConfig[0];
            var otherConfigs = new List<object>();
            // Adds the aspect config to otherConfigs and merges skills, consumables and the
            // ultimate into skilsConfigs. Union drops duplicates. A null ultimate ends up in the
            // set and is ignored later by the null check in FindInScriptableObject.
            Action<IEquipmentAspect> eqFindSkills = (IEquipmentAspect eq) => {
                otherConfigs.Add(eq.AspectConfig);
                IEnumerable<SkillConfig> skills = new SkillConfig[0];
                skills = skills.Concat(eq.GetSkills()).Concat(eq.GetConsumables()).Concat(new[] { eq.GetUltimate() });
                skilsConfigs = skilsConfigs.Union(skills);
            };
            Client.Game.Data.ModeData.ObjectsContainer.ForEach<IEquipmentAspect>(delegate (IEquipmentAspect eq) {
                // Reinforcements and towers are collected only when the buildable areas controller
                // exists and is active and enabled; a null controller gives false through the ??
                // operator.
                if (Client.Game.Data.ModeData.BuildableAreasController?.isActiveAndEnabled ?? false)
                    allObjects = allObjects.Union(eq.GetReinforcements()).Union(eq.GetTowers());
                eqFindSkills(eq);
            });
            // Only the CustomEquipmentAspectConfig entries of each collected object config are
            // queued for scanning, and null entries are skipped.
            allObjects.ForEach(delegate (GameObjectConfig obj)
            {
                obj.GetAspectConfigsByType<CustomEquipmentAspectConfig>()
                .ForEach(delegate (CustomEquipmentAspectConfig eqc) {
                    if (eqc == null) return;
                    otherConfigs.Add(eqc);
                });
            });
            foreach (SkillConfig skill in skilsConfigs)
                FindAllParticlesInThis(skill);
            foreach (object configs in otherConfigs)
                FindAllParticlesInThis(configs);
            var particles = new List<IParticleObject>();
            Debug.Log($"Нашёл {foundParticles.Count} партиклов:");
            // The loop body is skipped when no particles were found, so the list below stays
            // empty.
            foreach (ParticleConfig particleConfig in foundParticles)
            {
                MathHelper.Iterate(COUNT_PRECREATED_PARTICLES, i => {
                    particles.Add(
                        Client.Game.ParticlesFactory.CreateObject(Vector3.zero, Quaternion.identity, Core.Factories.ParticleFabricCreationType.Default, particleConfig, -1)
                    );
                });
            }
            // SendToCache for every created object runs through WaitForYield instead of directly
            // in this loop.
            SharedSingletons.CoroutinesController.WaitForYield(
                () => particles.ForEach(p => {
                    Client.Game.ParticlesFactory.SendToCache(p);
                }));

        }

        private static void FindAllParticlesInThis(object objectValue, int level = 0)
        {
            FindInScriptableObject(objectValue, CheckParticle, level);
        }

        /// <summary>
        /// On a match, the config is added only if it is not already listed, and true is returned
        /// so that FindInScriptableObject does not descend into it.
        /// </summary>
        private static bool CheckParticle(ScriptableObject obj)
        {
            if (obj.GetType().IsAssignableFrom(typeof(ParticleConfig)))
            {
                if(!foundParticles.Contains(obj))
                    foundParticles.Add(obj as ParticleConfig);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Recursively visits [SerializeField] fields. It recurses only into values whose type is a
        /// ScriptableObject subclass or an array, so List&lt;T&gt; fields and plain nested classes
        /// held directly in a field are not searched. Array items are searched even when they are
        /// plain [Serializable] classes.
        /// </summary>
        private static void FindInScriptableObject(object objectValue, Func<ScriptableObject, bool> checkFunc, int level = 0)
        {
            // The depth cap of 25 ends chains of assets that refer back to each other.
            if (level > 25 || objectValue == null)
                return;
            var myValueType = objectValue.GetType();
            var asSO = objectValue as ScriptableObject;
            bool objectIsScritableObject = asSO != null;
            if (!objectIsScritableObject)
            {
                // в лист надо добавлять только классы с атрибутом [Serializable]
                object[] attributes = myValueType.GetCustomAttributes(typeof(SerializableAttribute), true);
                if (attributes.Length == 0)
                {
                    return;
                }
            }
            // A ScriptableObject accepted by checkFunc is not searched any deeper.
            if (objectIsScritableObject && checkFunc(asSO)) return;
            // Public and non-public instance fields are listed, so private
            // [SerializeField] fields are reached.
            FieldInfo[] allFields = myValueType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // GetFields without DeclaredOnly also returns inherited public and protected fields,
            // but not private fields declared in base classes.
            var fields = GetSerializedFileds(allFields);

            foreach (var field in fields)
            {
                var thisValue = field.GetValue(objectValue);
                // For a null value the declared type is used; the recursive call then returns at
                // its null check.
                var thisType = thisValue?.GetType() ?? field.FieldType;
                if (thisType.IsSubclassOf(typeof(ScriptableObject)))
                    FindInScriptableObject(thisValue, checkFunc, level + 1);
                else if (thisType.IsSubclassOf(typeof(Array)))
                {
                    var arr = thisValue as IList;
                    // Only the first element decides whether the array is searched, so an array
                    // whose first slot is null is skipped entirely.
                    if (arr == null || arr.Count == 0 || arr[0] == null || arr[0].GetType().IsGenericType) continue;

                    foreach (var item in arr)
                        FindInScriptableObject(item, checkFunc, level + 1);
                }
            }
        }

        /// <summary>
        /// Допускаются в обработку только поля с SerializeField, все остельные игнорируем
        /// </summary>
        public static List<FieldInfo> GetSerializedFileds(FieldInfo[] allFields)
        {
            // The attribute is looked up with inherit set to false, and public fields without
            // [SerializeField] are left out.
            var fields = new List<FieldInfo>();
            foreach (FieldInfo field in allFields)
            {
                // в лист надо добавлять только поля с атрибутом [SerializeField]
                object[] attributes = field.GetCustomAttributes(typeof(SerializeField), false);
                if (attributes.Length > 0)
                {
                    fields.Add(field);
                }
            }
            return fields;
        }
    }
}
