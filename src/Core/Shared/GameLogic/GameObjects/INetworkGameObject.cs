/*
 * A game object bound to a Unity networking NetworkIdentity, with its uint net id and a settable
 * callback for authority changes.
 */
using System;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.GameObjects
{
	public interface INetworkGameObject : IGameObject, IEquatable<INetworkGameObject>
	{
		new NetworkIdentity NetworkIdentity { get; set; }
		uint                NetId           { get;}
		Action<bool>        NetworkAuthorityChanged { get; set; }
	}
}
