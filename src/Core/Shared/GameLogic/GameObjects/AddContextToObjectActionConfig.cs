/*
 * Configuration for putting a context entry on an object. It names the object by sifter, gives the
 * key to store under, and has a flag to also store the root object under the key "RootObject". Use
 * has an empty body here.
 */
using Core.Shared.GameLogic.Aspects;
using Shared.UnityHelpers.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.GameObjects
{
	/// <summary>
	/// -/- Выставляет обьекту команду другого обьекта
	/// </summary>
	[System.Serializable]
	[SerializeConfigInfo("Выставляет обьекту команду другого обьекта")]
	public class AddContextToObjectActionConfig : ActionConfig
	{
		[SerializeField]
		[SerializeFieldName("Object", "объект, которому добавляем контекст")]
		public ContextSiftterIGameObjectConfig Object;
		
		[SerializeField]
		[SerializeFieldName("KeyContext", "ключ, под который будет положен объект в контекст")]
		public string KeyContext;

		[SerializeField]
		[SerializeFieldName("PutRootObjectToContext", "Нужно ли класть рут обжект в контекст объекта, под стрингой RootObject")]
		public bool PutRootObjectToContext;
		
		/// <summary>
		/// The fixed key that the PutRootObjectToContext option refers to.
		/// </summary>
		private string rootObjectKey = "RootObject";

		/// <inheritdoc />
		public override void Use(ProcessContext context)
		{
		}
	}
}
