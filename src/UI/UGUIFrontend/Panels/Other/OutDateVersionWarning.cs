/*
 * Opens the platform store's details page for this application's own identifier.
 */
using UnityEngine;


namespace UI.UGUIFrontend.Panels.Other {

	public class OutDateVersionWarning : MonoBehaviour {

		public void OnGoToStore() {
			Application.OpenURL("market://details?id="+Application.identifier);
		}

	}

}
