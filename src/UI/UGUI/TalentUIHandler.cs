/*
 * UIHandler for a talent, whose unique name is talentId, plus referenced info button prefabs.
 */
using UnityEngine;

namespace UI.UGUI {
	public class TalentUIHandler : UIHandler {
		public string talentId;
		public GameObject[] infoButtonsPrefabs;

		//--------- UIHandler --------

		public override string GetUniqueName() {
			return talentId;
		}
	}
}
