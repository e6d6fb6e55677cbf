/*
 * Identifies a reinforcement UI element by its serialized id, which it returns as its unique name.
 */
using UnityHashTable = ExitGames.Client.Photon.Hashtable;
using PlayFab.Json;
using PlayFab;

namespace UI.UGUI
{
	public class ReinforcementUIHandler : UIHandler 
	{
		public string id;

		public override string GetUniqueName()
		{
			return id;
		}
	}
}
