/*
 * A map selection button identified by mapId that also exposes the match type set in the
 * inspector.
 */
using SolleTia;
using SolleTia.BackEnd;
using UI;
using Core.Matchmaking;
using UnityEngine;

namespace UI.UGUI
{
	public class MapUIHandler : UIHandler
	{
		[SerializeField]
		MatchType matchType;

		public string mapId;
		[SerializeField]
		private bool defaultUnlocked;

		public override string GetUniqueName()
		{
			return mapId;
		}

		public override bool IsUnlockedForEquip()
		{
			// The inspector flag defaultUnlocked makes the map selectable even when the base
			// unlock check fails.
			return base.IsUnlockedForEquip() || defaultUnlocked;
		}


		public MatchType MatchType
		{
			get { return matchType; }
		}
	}
}
