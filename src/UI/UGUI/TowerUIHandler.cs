/*
 * UIHandler whose unique name is the name of its Tower.Type value.
 */
using UnityEngine;


namespace UI.UGUI {
	public class TowerUIHandler : UIHandler {

		public Tower.Type towerType;

		public override string GetUniqueName() {
			return towerType.ToString();
		}
  }
}
