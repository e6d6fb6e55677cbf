namespace Core.Shared.GameLogic.Aspects
{
	using global::Core.Shared.GameLogic.Configures;
using UnityEngine.Networking;
using UnityEngine;

	/// <summary>
	/// Whether movement targets a point or a game object.
	/// </summary>
	public enum MovableType
	{
        /// <summary>
        ///  перемещение осуществляется до фиксированной точки
        /// </summary>
        ToPoint,

        /// <summary>
        /// перемещение осуществляется до GameObject
        /// </summary>
        ToTarget
	}
}
