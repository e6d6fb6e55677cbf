/*
 * Keeps the live instance in a static field, cleared on destroy, and routes Awake, connect and
 * disconnect through the static Show with false, false and true.
 */
using UnityEngine;
using UnityEngine.UI;

using SolleTia.BackEnd;


namespace UI.UGUI {
	public class DisconnectedFrontendPanel : MonoBehaviour {

		protected static DisconnectedFrontendPanel This;

		[SerializeField]	protected GameObject					disconnectionAlertPanel;


		private void Awake() {
			This = this;
			Show(false);
		}

		private void OnDestroy() {
			This = null;
		}

		private void OnConnect() {
			Show(false);
		}

		private void OnDisconnect() {
			Show(true);
		}

		public static void Show(bool state) {

		}
		
	}

}
