/*
 * Shows status icons for backend login, chat readiness and network type. The backend and chat
 * icons update on their controllers' onChange events and once in Start. Reachability is polled
 * every frame, and the network icons are redrawn only when it changes.
 */
using UnityEngine;
using UnityEngine.UI;

using SolleTia.BackEnd;


namespace UI.UGUI {
	public class DisconnectionIcon : MonoBehaviour {

		public GameObject				iconPlayFabOn;
		public GameObject				iconPlayFabOff;
		public GameObject				iconPhotonOn;
		public GameObject				iconPhotonOff;
		public GameObject				iconChatOn;
		public GameObject				iconChatOff;

		public GameObject				iconWifiOn;
		public GameObject				iconDataNetOn;
		public GameObject				iconNoInet;
		/// <summary>
		/// Last reachability drawn; Update compares against it so icons are toggled only on a
		/// change.
		/// </summary>
		protected NetworkReachability	_lastNetwork;


		private void Start()
		{
			PlayFabCtrl.onChange += OnPlayFabChange;
			PhotonChatCtrl.onChange += OnChatChange;

			// Runs each handler once so the icons show the current state before any change event
			// arrives.
			UpdateNetwork();
			OnPlayFabChange();
			OnPhotonChange();
			OnChatChange();
		}

		private void OnDestroy() {
			// Unsubscribes from the static events so they no longer call into a destroyed object.
			PlayFabCtrl.onChange -= OnPlayFabChange;
			PhotonChatCtrl.onChange -= OnChatChange;
		}

		private void OnPlayFabChange() {
			bool		conn = PlayFabCtrl.IsLogged;
			iconPlayFabOn.SetActive(conn);
			iconPlayFabOff.SetActive(!conn);
		}

		private void OnPhotonChange() {
		}

		private void OnChatChange() {
			bool		conn = PhotonChatCtrl.IsReady();
			iconChatOn.SetActive(conn);
			iconChatOff.SetActive(!conn);
		}

		private void Update() {
			NetworkReachability		reach = ReachabilityManager.GetNetworkReachability();
			if (_lastNetwork != reach) {
				UpdateNetwork();
			}
		}

		private void UpdateNetwork() {
			_lastNetwork = ReachabilityManager.GetNetworkReachability();
			// Turns all three off first, so for each listed reachability value exactly one icon
			// stays on.
			iconWifiOn.SetActive(false);
			iconDataNetOn.SetActive(false);
			iconNoInet.SetActive(false);
			switch (_lastNetwork) {
				case NetworkReachability.NotReachable:
					iconNoInet.SetActive(true);
					break;
				case NetworkReachability.ReachableViaCarrierDataNetwork:
					iconDataNetOn.SetActive(true);
					break;
				case NetworkReachability.ReachableViaLocalAreaNetwork:
					iconWifiOn.SetActive(true);
					break;
			}
		}

	}

}
