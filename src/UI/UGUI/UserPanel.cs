/*
 * Drives the login screen. It switches animator booleans to show one panel at a time and starts a
 * login by device ID, Android, Game Center or name and password. The result then runs through a
 * callback chain: login result, version check, name validation, basic data load, and a short
 * delayed switch to character selection. The shared waitingCallBack flag marks a login in flight.
 * Each callback checks it first, so clearing it through BreakLogin or ProcessError makes late
 * callbacks only restore a panel. _state records the panel in use and decides where ReinitPanel
 * and OnBack lead. When no session exists, Start runs an auto-login coroutine that tries device ID
 * and Android logins in turn. A static instance lets other code set progress text and lock the
 * back button.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SolleTia.BackEnd;
using Network.Logins;
using Core.LoadTestBots;
using Debug = Core.Debug;

namespace UI.UGUI
{
	public class UserPanel : MonoBehaviour
	{
		/// <summary>
		/// The panel in use; ReinitPanel and OnBack choose the next panel from it.
		/// </summary>
		protected enum State
		{
			LoginTypeSelect = 0,
			Manual = 100,
			AndroidAccount = 200,
			NameChange = 300,
			GameCenter = 400,
			VK = 500,
			DeviceIdExistingAcc = 600
		}

		public enum LoginType
		{
			NAN = 0,
			Manual = 100,
			Android = 200,
			GameCenter = 300,
			VK = 400,
			DEVICEID = 500
		}

		/// <summary>
		/// Animator layer whose current state must carry the "opened" tag before OnSignIn and
		/// OnSignUp send anything.
		/// </summary>
		protected const int ANIM_LAYER_MANUAL	= 1;
		private const string AnimatorParamLoginType = "Panel-LoginType";
		private const string AnimatorParamManual	= "Panel-Manual";
		private const string AnimatorParamDeviceIdExistingAcc = "Panel-DeviceIdExistingAcc";
		private const string AnimatorParamUserNameSet		= "Panel-UserNameSet";
		private const string AnimatorParamAndroidAcc		= "Panel-AndroidAccount";
		private const string AnimatorParamGameCenter		= "Panel-GameCenter";
		private const string AnimatorParamBack				= "Btn-Back";
		private const string AnimatorParamSettings			= "Btn-Settings";

		/// <summary>
		/// Longest time, in seconds, WaitForPlayerData waits for unlockable data before hiding this
		/// panel anyway.
		/// </summary>
		private const float SHOW_PANEL_MAX_DELAY = 3f;
		/// <summary>
		/// Number of Android attempts the auto-login coroutine makes between its first and last
		/// device ID attempts.
		/// </summary>
		private const int ANDROID_AUTO_LOGIN_REPEAT_COUNT = 3;
		/// <summary>
		/// Longest account name shown on the guest button; ShowGuestOrExistingAccPanels cuts longer
		/// ones.
		/// </summary>
		private const int DEVICE_ID_LOGIN_BUTTON_ACCOUNT_NAME_TRUNCATE = 14;

		/// <summary>
		/// Set in Awake; SetProgresString, LockBackButton, UnlockBackButton and CallOnBack all go
		/// through it.
		/// </summary>
		protected static UserPanel instance;
		public Text[] loginProgresLabels;
		public int autoLoginResetId = 0;
		public InputField userNameLogin;
		public InputField userPasswordLogin;
		public InputField userNameCreate;
		public InputField userEmailCreate;
		public InputField userPasswordCreate;
		public InputField userPassword2Create;
		public InputField userNameSet;
		public GameObject loginTypesGrid;
		public GameObject loginTypeAndroid;
		public GameObject loginTypeGameCenter;
		public RecoveryEmailWindow recoveryEmailWindow;
		[SerializeField] private GameObject existDeviceIdButton;
		[SerializeField] private Text existDeviceIdButtonText;
		[SerializeField] private GameObject newDeviceIdButton;

		/// <summary>
		/// -1 means no deadline; LateUpdate sets it 0.1 s ahead once needLoadPanel is true.
		/// </summary>
		protected float _loadPaneldelayTime = -1f;
		/// <summary>
		/// Starts at the guest or existing account choice, the panels OnEnable shows.
		/// </summary>
		protected State _state					= State.DeviceIdExistingAcc;
		/// <summary>
		/// Set once basic data has loaded; LateUpdate then calls LoadPanel after a short delay.
		/// </summary>
		protected bool needLoadPanel		= false;
		protected Animator animator;
		/// <summary>
		/// Number of LoadBasic retries made; reset to 0 before each first call.
		/// </summary>
		protected int _loadBasicCounter = 0;
		protected bool _waitingCallBack		= false;
		/// <summary>
		/// True while a login step awaits its callback. Each of the four login callbacks returns
		/// early when it is false, and the setter mirrors it into the animator bool
		/// "waitingCallBack".
		/// </summary>
		protected bool waitingCallBack
		{
			get { return _waitingCallBack; }
			set
			{
				_waitingCallBack = value;

				if (animator != null)
					animator.SetBool("waitingCallBack", value);
			}
		}

		/// <summary>
		/// Naming attempt count, raised before each attempt and reported with a successful name
		/// change.
		/// </summary>
		protected int _enterNameIteration	= 1;

		/// <summary>
		/// Writes the same text to every non-null progress label; does nothing before Awake has set
		/// instance.
		/// </summary>
		public static void SetProgresString(string value)
		{
			if (instance == null || instance.loginProgresLabels == null) return;

			foreach (var loginLabel in instance.loginProgresLabels)
				if (loginLabel != null)
					loginLabel.text = value;
		}

		/// <summary>
		/// Clears the login fields and shows the guest choice each time the panel is enabled.
		/// </summary>
		private void OnEnable()
		{
			UIPanelsHandler.RegisterPanel(HandledPanel.UserPanel, true);
			CurrencyDisplay.Showed = false;
			waitingCallBack = false;
			FriendsOverlayPanel.Show = false;

			userNameLogin.text = string.Empty;
			userPasswordLogin.text = string.Empty;

			ShowGuestOrExistingAccPanels();
		}

		private void OnDisable()
		{
			UIPanelsHandler.RegisterPanel(HandledPanel.UserPanel, false);
		}

		private void Awake()
		{
			WindowManager.SetRootPanel(PanelType.UserPanel);
			animator = GetComponent<Animator>();
			instance = this;
			if (String.IsNullOrEmpty(PlayFabCtrl.PlayFabId))
				WindowManager.OnGameLoaded();
		}
		
		/// <summary>
		/// Start runs after OnEnable, so the auto-login started here replaces the guest panels with
		/// the Android waiting panel.
		/// </summary>
		private void Start ()
		{
			CurrencyDisplay.Showed = false;
			needLoadPanel = false;

			GameState.OnLaunchFrontend();
			InitLoginTypes ();

			// An existing session skips login and goes straight to character selection.
			if(PlayFabCtrl.IsLogged)
				LoadPanel();
			else
            {
				// Load-test bots delete all PlayerPrefs and log in with a device ID, returning
				// before the statistics call below.
				if (LoadTestBotsHandler.IsLoadTestBot)
				{
					LoadTestBotsHandler.WriteStatus(LoadTestClientStatus.CreateUser);
					PlayerPrefs.DeleteAll();
					LoginWithNewDeviceId();
					return;
				}

				CheckAutoLogin ();
			}
			
			if(!PlayFabCtrl.IsLogged)
				StatisticCtrl.AccauntUserPanelActivated();
		}
		
		private void Update()
		{
			EditorUpdate ();
		}
		
		/// <summary>
		/// Delays LoadPanel by at least 0.1 s of unscaled time. Example: needLoadPanel set at 5.00
		/// s gives a deadline of 5.10 s, and LoadPanel runs on the first frame after that. Once
		/// needLoadPanel is false, the deadline goes back to -1.
		/// </summary>
		private void LateUpdate ()
		{
			if(needLoadPanel)
			{
				SetProgresString("init match panel");

				if(_loadPaneldelayTime == -1f)
					_loadPaneldelayTime = Time.unscaledTime + 0.1f;
				
				if(Time.unscaledTime > _loadPaneldelayTime)
				{
					StatisticCtrl.SetLoginProgress(StatisticCtrl.LoginProgress.PhotonConnected);
					needLoadPanel = false;
					LoadPanel();
				}
			}
			else
				_loadPaneldelayTime = -1f;
		}

		/// <summary>
		/// Turns off all eight panel and button bools; each Show method calls this first, then
		/// turns its own ones on.
		/// </summary>
		protected void HideAllPanels()
		{
			animator.SetBoolParams(false, AnimatorParamDeviceIdExistingAcc, AnimatorParamLoginType, AnimatorParamManual, AnimatorParamUserNameSet, 
			                       AnimatorParamAndroidAcc, AnimatorParamGameCenter, AnimatorParamBack, AnimatorParamSettings);
		}

		public void ShowLoginTypePanels()
		{
			HideAllPanels ();
			animator.SetBoolParams (true, AnimatorParamLoginType, AnimatorParamBack, AnimatorParamSettings);
			_state = State.LoginTypeSelect;
        }

		public void ShowManualPanels()
		{
			HideAllPanels ();
			animator.SetBool (AnimatorParamManual, true);
			animator.SetBoolParams (true, AnimatorParamBack, AnimatorParamSettings);
			_state = State.Manual;
        }

		/// <summary>
		/// The new ID button is always shown. The existing ID button appears only when a device ID
		/// is stored, and its label adds the stored account name when there is one.
		/// </summary>
		public void ShowGuestOrExistingAccPanels()
		{
			HideAllPanels();
			animator.SetBool(AnimatorParamDeviceIdExistingAcc, true);
			animator.SetBool(AnimatorParamBack, false);
			animator.SetBool(AnimatorParamSettings, true);

			_state = State.DeviceIdExistingAcc;

			if (newDeviceIdButton != null)
			{
				newDeviceIdButton.SetActive(true);
			}
			if (existDeviceIdButton != null)
			{
				existDeviceIdButton.SetActive(DeviceIdController.HasCurrentDeviceId());
			}

			if(existDeviceIdButtonText)
			{
				string accountName = DeviceIdController.GetCurrenAccountName();
				if (string.IsNullOrEmpty(accountName))
					existDeviceIdButtonText.text = Localization.Get("login_screen_use_guest_account_btn");
				else
				{
					// Example: a 20-character name becomes its first 13 characters plus "..", 15
					// characters in all.
					if(accountName.Length > DEVICE_ID_LOGIN_BUTTON_ACCOUNT_NAME_TRUNCATE)
					{
						accountName = accountName.Substring(0, DEVICE_ID_LOGIN_BUTTON_ACCOUNT_NAME_TRUNCATE-1) + "..";
					}
					existDeviceIdButtonText.text = Localization.Get("login_screen_use_guest_account_btn") + string.Format("\n({0})", accountName);
				}
			}
		}

		public void ShowUserNameSetPanels()
		{
			HideAllPanels ();
			animator.SetBoolParams (true, AnimatorParamUserNameSet, AnimatorParamBack, AnimatorParamSettings);
			_state = State.NameChange;
        }

		public void ShowAndroidAccountPanels()
		{
			HideAllPanels ();
			animator.SetBoolParams (true, AnimatorParamAndroidAcc, AnimatorParamBack, AnimatorParamSettings);
			_state = State.AndroidAccount;
		}
		
		/// <summary>
		/// Unlike the other Show methods, this leaves the settings button off.
		/// </summary>
		public void ShowGameCenterPanels()
		{
			HideAllPanels ();
			animator.SetBoolParams (true, AnimatorParamGameCenter, AnimatorParamBack);
			_state = State.GameCenter;
        }
		
		/// <summary>
		/// Hides the back and settings buttons; needs instance set by Awake.
		/// </summary>
		public static void LockBackButton()
		{
			instance.animator.SetBoolParams(false, AnimatorParamBack, AnimatorParamSettings);
		}
		
		public static void UnlockBackButton()
		{
			instance.animator.SetBoolParams(true, AnimatorParamBack, AnimatorParamSettings);
		}

		/// <summary>
		/// Ends a failed login step: logs it, clears the load and wait flags, shows the error
		/// unless told not to, then restores a panel that fits _state.
		/// </summary>
		protected void ProcessError(string ErrorMessage, bool ignoreAlert = false)
		{
			Debug.LogErrorPlayFab(string.Format("Login Error: {0}", ErrorMessage));
			needLoadPanel = false;
			waitingCallBack = false;

			if (!ignoreAlert)
			{
				NotificationViewManager.ShowOldErrorWindow(ErrorMessage, null);
				// The settings button comes back only when the alert is shown.
				instance.animator.SetBool(AnimatorParamSettings, true);
			}

			ReinitPanel();
		}

		protected void ReinitPanel()
		{
			// LoginTypeSelect and Manual keep their current panels so the player can retry at
			// once. A NameChange state returns to the guest choice.
			switch (_state)
			{
			case State.NameChange:
				ShowGuestOrExistingAccPanels();
				break;
			// Failed platform logins return to the login type list.
			case State.AndroidAccount:
			case State.GameCenter:
			case State.VK:
				ShowLoginTypePanels();
				break;
			// Device ID and auto-login failures return to the guest choice.
			case State.DeviceIdExistingAcc:
				ShowGuestOrExistingAccPanels();
				break;
			case State.LoginTypeSelect:
			case State.Manual:
				break;
			// Reached only for a value outside the enum; logs and leaves the panels unchanged.
			default:
				Debug.LogErrorUI("Needed Implement UserPanelUgui state: " + _state);
				break;
			}
		}

		/// <summary>
		/// Shows both platform buttons, then hides Game Center on Android and Android on iPhone;
		/// every other platform keeps both. The grid is re-sorted after the change.
		/// </summary>
		protected void InitLoginTypes()
		{
			loginTypeGameCenter.SetActive (true);
			loginTypeAndroid.SetActive(true);

			switch (Application.platform)
			{
			case RuntimePlatform.Android:
				loginTypeGameCenter.SetActive (false);
				break;
			case RuntimePlatform.IPhonePlayer:
				loginTypeAndroid.SetActive(false);
				break;
			}
			
			loginTypesGrid.SortChilds();
		}

		public void OnLoginTypeManual()
		{
			HideAllPanels();
			ShowManualPanels();
		}

		public void OnLoginWithExistingAccountPressed()
		{
			ShowLoginTypePanels();
			animator.SetBool(AnimatorParamBack, true);
		}
		
		/// <summary>
		/// Starts an Android login; its result enters the chain at WhenLoginPlayFab.
		/// </summary>
		public void OnLoginTypeAndroid()
		{
			HideAllPanels();
			ShowAndroidAccountPanels();
			animator.SetBool(AnimatorParamSettings, false);
			waitingCallBack = true;
			SetProgresString("Start Android");
			StatisticCtrl.StartLoginProgress(StatisticCtrl.AccountAuthenticationType.GooglPlay);
			PlayFabLoginCtrl.LoginWithPlayFabAndroid(WhenLoginPlayFab, true);
		}

		/// <summary>
		/// Load-test bots keep one device ID across runs. A stored ID replaces the generated one;
		/// otherwise the generated ID is stored.
		/// </summary>
		private void LoginWithNewDeviceId()
		{
			string currNewDeviceId = DeviceIdController.GenerateNewDeviceId();
			if (LoadTestBotsHandler.IsLoadTestBot)
			{
				string clientDeviceId = LoadTestBotsHandler.ReadDeviceId();
				if(!string.IsNullOrEmpty(clientDeviceId))
				{
					currNewDeviceId = clientDeviceId;
				}
				else
				{
					LoadTestBotsHandler.WriteDeviceId(currNewDeviceId);
				}
			}
			DeviceIdLogin(currNewDeviceId, true);
		}

		/// <summary>
		/// Logs in with the stored ID without creating an account.
		/// </summary>
		private void LoginWithExistDeviceId()
		{
			string deviceId = DeviceIdController.GetCurrentDeviceId();
			DeviceIdLogin(deviceId, false);
		}
		/// <summary>
		/// Shared by both guest buttons. It shows the waiting panel with back enabled and sets
		/// _state so a failure returns to the guest choice. It creates an account only when asked.
		/// </summary>
		private void DeviceIdLogin(string deviceId, bool createAccountIfNotExist)
		{
			HideAllPanels();
			animator.SetBool(AnimatorParamAndroidAcc, true);
			animator.SetBool(AnimatorParamBack, true);
			animator.SetBool(AnimatorParamSettings, false);
			_state = State.DeviceIdExistingAcc;
			waitingCallBack = true;
			SetProgresString("Start login with device ID");
			StatisticCtrl.StartLoginProgress(StatisticCtrl.AccountAuthenticationType.DeviceId);
			PlayFabLoginCtrl.LoginWithDeviceId(deviceId, WhenLoginPlayFab, createAccountIfNotExist);
		}

		public void OnExistDeviceIdLogin()
		{
			if (DeviceIdController.HasCurrentDeviceId())
				LoginWithExistDeviceId();
			else
				Debug.LogError("Hasn't deviceid for login!");
		}

		/// <summary>
		/// When a stored ID exists, this logs an error but still logs in with a newly generated ID.
		/// </summary>
		public void OnNewDeviceIdLogin()
		{
			if (DeviceIdController.HasCurrentDeviceId())
				Debug.LogError("We override device id with new!");
			LoginWithNewDeviceId();
		}

		public void OnLoginTypeGameCenter()
		{
			HideAllPanels();
			ShowGameCenterPanels();
			animator.SetBool(AnimatorParamSettings, false);
			waitingCallBack = true;
			SetProgresString("Start GameCenter");
			StatisticCtrl.StartLoginProgress(StatisticCtrl.AccountAuthenticationType.GameCenter);
			PlayFabLoginCtrl.LoginWithGameCenter(WhenLoginPlayFab);
		}
		
		/// <summary>
		/// First callback of the chain. A false waitingCallBack means the login was broken off, so
		/// the panel is restored and nothing continues. On success, the version check follows.
		/// </summary>
		protected void WhenLoginPlayFab(bool result, string ErrorMessage, bool ignoreShowAlert = false)
		{
			if(!waitingCallBack)
			{
				ReinitPanel();
				Debug.LogErrorUI("Broken: WhenLoginPlayFab");
				return;
			}
			
			if(result)
			{
				StatisticCtrl.SetLoginProgress(StatisticCtrl.LoginProgress.Authenticated);
				PlayFabCtrl.ValidateVersion(WhenValidateVersion);
			}
			else
				ProcessError(ErrorMessage, ignoreShowAlert);
		}
		
		/// <summary>
		/// Second step. A failure with an empty message counts as an outdated client: the error is
		/// handled without an alert and a version warning opens instead. Any other message is shown
		/// as a normal error.
		/// </summary>
		protected void WhenValidateVersion(bool result, string ErrorMessage)
		{
			if(!waitingCallBack)
			{
				ReinitPanel();
				Debug.LogErrorUI("Broken: WhenValidateVersion");
				return;
			}
			
			if(result)
			{
				StatisticCtrl.SetLoginProgress(StatisticCtrl.LoginProgress.VersionControll, "True");
				ValidateName();
			}
			else
			{
				StatisticCtrl.SetLoginProgress(StatisticCtrl.LoginProgress.VersionControll, "False");
				if (string.IsNullOrEmpty(ErrorMessage))
				{
					ProcessError(ErrorMessage, true);
					NotificationViewManager.ShowOldVersionWarningWindow(Localization.Get("backend_outdated_version_error_msg"), OnAceptOldVersion);
				}
				else
				{
					ProcessError(ErrorMessage);
				}
			}
		}

		/// <summary>
		/// Opens the Android store page for Application.identifier, whatever result the warning
		/// window passes.
		/// </summary>
		private void OnAceptOldVersion(bool result)
		{
			Application.OpenURL("market://details?id=" + Application.identifier);
		}
		
		/// <summary>
		/// Third step. A name that is empty, or that ClearOutName would change, is replaced by a
		/// guest name built from the player id, and the chain continues in SetNameCallback. A clean
		/// name goes straight to loading basic data.
		/// </summary>
		protected void ValidateName()
		{
			SetProgresString("Validate Name");
			var cleanName = PlayFabUtilities.ClearOutName(PlayFabCtrl.UserName);
			if (String.IsNullOrEmpty(PlayFabCtrl.UserName) || cleanName != PlayFabCtrl.UserName)
			{
				StatisticCtrl.SetLoginProgress(StatisticCtrl.LoginProgress.ChangeName, "Showed");
				// NameChange makes a failure here return to the guest choice.
				_state = State.NameChange;
				_enterNameIteration++;

				waitingCallBack = true;
				SetProgresString("Start SetName");
				PlayFabUserNameCtrl.AddNameToAccount(PlayFabUserNameCtrl.GuestNameFromPlayerId(), SetNameCallback);
			}
			else
			{
				_loadBasicCounter = 0;
				PlayFabCtrl.LoadBasic(WhenLoadedBasicPlayFab);
			}
		}
		
		/// <summary>
		/// Cleans the typed name on every change, so the field only holds what ClearOutName keeps.
		/// </summary>
		public void OnNameFieldChange()
		{
			userNameSet.text = PlayFabUtilities.ClearOutName(userNameSet.text);
		}

		/// <summary>
		/// On success, loads basic data with a fresh retry count; failures go through ProcessError.
		/// </summary>
		protected void SetNameCallback(bool result, string ErrorMessage, bool ignoreShowAlert = false)
		{
			if(!waitingCallBack)
			{
				ReinitPanel();
				Debug.LogErrorUI("Broken: SetNameCallback");
				return;
			}

			if (result)
			{
				StatisticCtrl.SetLoginProgress(StatisticCtrl.LoginProgress.ChangeName, "Success", _enterNameIteration);
				_loadBasicCounter = 0;
				PlayFabCtrl.LoadBasic(WhenLoadedBasicPlayFab);
			}
			else
				ProcessError(ErrorMessage, ignoreShowAlert);
		}
		
		/// <summary>
		/// Last step. Success connects chat and sets needLoadPanel for LateUpdate. A failure
		/// retries while _loadBasicCounter is below 2: calls one, two and three fail with the
		/// counter at 0, 1 and 2, so three attempts run before the error and logout.
		/// </summary>
		protected void WhenLoadedBasicPlayFab(bool result)
		{
			if(!waitingCallBack)
			{
				ReinitPanel();
				Debug.LogErrorUI("Broken: WhenLoadedBasicPlayFab");
				return;
			}
			
			const string error = "1988: Can't load basic data. Try later please.";
			
			if(result)
			{
				StatisticCtrl.SetLoginProgress(StatisticCtrl.LoginProgress.LoadBasic, "Finished");
				SetProgresString("connecting Ph server");
				PhotonChatCtrl.Connect();
				needLoadPanel = true;
			}
			else
			{
				Debug.LogErrorUI("Can't load Basik!");
				if(_loadBasicCounter < 2)
				{
					_loadBasicCounter++;
					PlayFabCtrl.LoadBasic(WhenLoadedBasicPlayFab);
				}
				else
				{
					ProcessError(error);
					PlayFabLoginCtrl.LogOut(false);
				}
			}
		}

		/// <summary>
		/// Account creation. Presses only set the "creation" bool until the manual layer reaches a
		/// state tagged "opened". The checks then run in order on trimmed text: a name of at least
		/// 3 characters, matching passwords, and a password of at least 6. The first failing check
		/// shows its error and stops.
		/// </summary>
		public void OnSignUp()
		{
			if (waitingCallBack) return;
			if (animator != null)
			{
				animator.SetBool("creation", true);
				if (!animator.GetCurrentAnimatorStateInfo(ANIM_LAYER_MANUAL).IsTag("opened")) return;
			}
			
			Reset();

			if (userNameCreate.text.Trim().Length < 3)
			{
				ProcessError(Localization.Get("account_creation_short_username_error_msg"));
				return;
			}
			if (userPasswordCreate.text.Trim() != userPassword2Create.text.Trim())
			{
				ProcessError(Localization.Get("account_creation_different_password_error_msg"));
				return;
			}
			if (userPasswordCreate.text.Trim().Length < 6)
			{
				ProcessError(Localization.Get("account_creation_short_password_error_msg"));
				return;
			}
			
			animator.SetBool(AnimatorParamSettings, false);
			waitingCallBack = true;
			SetProgresString("Start Registration");
			StatisticCtrl.StartLoginProgress(StatisticCtrl.AccountAuthenticationType.Standart);
			PlayFabLoginCtrl.RegisterUserToPlayFab(userNameCreate.text.Trim(), userEmailCreate.text.Trim(),
					                               userPasswordCreate.text.Trim(), WhenLoginPlayFab);
		}

		/// <summary>
		/// Same opening gate as OnSignUp, which ignoreAninState skips. A login containing "@" is
		/// sent as an email login; any other as a user name login.
		/// </summary>
		public void OnSignIn(bool ignoreAninState = false)
		{
			if (waitingCallBack) return;
			if (animator != null)
			{
				animator.SetBool("login", true);
				if (!animator.GetCurrentAnimatorStateInfo(ANIM_LAYER_MANUAL).IsTag("opened") && !ignoreAninState)
					return;
			}

			Reset();

			animator.SetBool(AnimatorParamSettings, false);
			waitingCallBack = true;
			SetProgresString("Start Login");
			StatisticCtrl.StartLoginProgress(StatisticCtrl.AccountAuthenticationType.Standart);

			string login = userNameLogin.text.Trim();
			string password = userPasswordLogin.text.Trim();

			if (userNameLogin.text.Trim().Contains("@"))
				PlayFabLoginCtrl.LoginWithPlayFabEmail(login, password, WhenLoginPlayFab);
			else
				PlayFabLoginCtrl.LoginWithPlayFab(login, password, WhenLoginPlayFab);
		}

		public static void CallOnBack()
		{
			instance.OnBack();
		}
		
		/// <summary>
		/// While a login is waiting, breaks it off. Otherwise, an open sign-in or sign-up form
		/// closes to the login type list. The login type list and name panel step back to the guest
		/// choice, and every other panel goes to the login type list.
		/// </summary>
		public void OnBack()
		{
			if(_waitingCallBack)
			{
				BreakLogin();
			}
			else if (animator != null)
			{
				if (animator.GetBool("creation") || animator.GetBool("login"))
				{
					animator.SetBool("creation", false);
					animator.SetBool("login", false);
					animator.SetBool(AnimatorParamSettings, false);
					ShowLoginTypePanels();
				}
				else
				{
					if (_state == State.LoginTypeSelect || _state == State.NameChange)
					{
						ShowGuestOrExistingAccPanels();
					}
					else
					{
						ShowLoginTypePanels();
					}
				}
			}

			// Runs in every case. After BreakLogin this is what leaves the waiting panel; for
			// example, AndroidAccount goes to the login type list, while Manual changes nothing.
			ReinitPanel();
		}

		public void OnRecoverPasswordButtonPressed()
		{
			recoveryEmailWindow.InitWithEmail(userNameLogin.text);
		}
		
		/// <summary>
		/// Manual name entry: sends the cleaned field text and continues in SetNameCallback, like
		/// the automatic guest name.
		/// </summary>
		public void OnSetName()
		{
			if (waitingCallBack) return;
			
			_enterNameIteration++;
			waitingCallBack = true;
			SetProgresString("Start SetName");
			PlayFabUserNameCtrl.AddNameToAccount(PlayFabUtilities.ClearOutName(userNameSet.text), SetNameCallback);
		}
		
		/// <summary>
		/// Opens settings with the account tab selected once the panel is pushed.
		/// </summary>
		public void OnSettings()
		{
			WindowManager.PushPanel(PanelType.SettingsPanel, true, newPanel => newPanel.GetComponent<SettingsPanel>().OnAccountTabPressed());
		}
		
		/// <summary>
		/// Stops auto-login. Unless the loader reports IsProceedAfterLoad, it clears
		/// waitingCallBack so pending callbacks stop the chain. When the loader does report it, the
		/// flag stays set, back and settings are hidden and _state becomes Manual.
		/// </summary>
		public void BreakLogin()
		{
			StopAutoLogin();
			StatisticCtrl.BreakLoginProgress();
			if(PlayFabBasicLoader.Instance.IsProceedAfterLoad)
			{
				LockBackButton();
				_state = State.Manual;
			}
			else
			{
				waitingCallBack = false;
			}
			
			PlayFabBasicLoader.Instance.BreakLogin();
		}
		
		protected Coroutine AutoLoginCoroutine;
		
		/// <summary>
		/// Stops any running auto-login before starting a new one.
		/// </summary>
		protected void CheckAutoLogin()
		{
			StopAutoLogin();
			AutoLoginCoroutine = StartCoroutine(AndroidAutoLoginCoroutine());
        }
		
		protected void StopAutoLogin()
		{
			if(AutoLoginCoroutine != null)
			{
				StopCoroutine(AutoLoginCoroutine);
			}
			AutoLoginCoroutine = null;
		}
		/// <summary>
		/// Tries logins in a fixed order. First comes the stored device ID without account
		/// creation, if one exists. Then come three Android attempts, then a device ID that may
		/// create an account, using the stored ID or a new one. Each attempt waits for its
		/// callback. A success stops this coroutine and enters WhenLoginPlayFab. With a stored ID,
		/// up to five attempts run.
		/// </summary>
		protected System.Collections.IEnumerator AndroidAutoLoginCoroutine()
		{
			StatisticCtrl.AutoLoginProgress("start");
			HideAllPanels();
			ShowAndroidAccountPanels();
			animator.SetBool(AnimatorParamAndroidAcc, true);
			animator.SetBool(AnimatorParamSettings, false);
			bool waitingCoroutineCallBack = false;
			// A failure only clears the local wait flag so the next attempt starts.
			// waitingCallBack stays true, so WhenLoginPlayFab accepts a later success.
			var coroutineCallBack = new PlayFabCtrl.CallBackWithError((result, message, error) =>
			                                                           {
				if(result)
				{
					StatisticCtrl.AutoLoginProgress("finish");
					StopAutoLogin();
					WhenLoginPlayFab(true, message, error);
				}
				else
				{
					waitingCoroutineCallBack = false;
				}
			});
			
			if (DeviceIdController.HasCurrentDeviceId())
			{
				SetProgresString("Start auto device ID");
				_state = State.DeviceIdExistingAcc;
				waitingCallBack = true;
				waitingCoroutineCallBack = true;

				PlayFabLoginCtrl.LoginWithDeviceId(DeviceIdController.GetCurrentDeviceId(), coroutineCallBack, false);
				while(waitingCoroutineCallBack) yield return null;
			}
			
			int androidLoginTryCount = 0;
			while(androidLoginTryCount < ANDROID_AUTO_LOGIN_REPEAT_COUNT)
			{
				androidLoginTryCount ++;
				SetProgresString(string.Format("Continue Android({0})", androidLoginTryCount));
				_state = State.AndroidAccount;
				waitingCallBack = true;
				waitingCoroutineCallBack = true;
				
				PlayFabLoginCtrl.LoginWithPlayFabAndroid(coroutineCallBack, true);
				while(waitingCoroutineCallBack) yield return null;
			}
			
			SetProgresString("Continue auto device ID");
			_state = State.DeviceIdExistingAcc;
			waitingCallBack = true;
			waitingCoroutineCallBack = true;
			
			string deviceId = DeviceIdController.HasCurrentDeviceId() ? DeviceIdController.GetCurrentDeviceId() : DeviceIdController.GenerateNewDeviceId();
			PlayFabLoginCtrl.LoginWithDeviceId(deviceId, coroutineCallBack, true);
			while(waitingCoroutineCallBack) yield return null;
			// Reached only after the last attempt fails; _state is DeviceIdExistingAcc, so
			// ProcessError returns to the guest choice.
			StatisticCtrl.AutoLoginProgress("failed");
			ProcessError("Broken Android AutoLogin!");
		}
		
		/// <summary>
		/// Shows character selection. If this panel is active, it stays up until player data
		/// arrives or the delay runs out; otherwise it is hidden at once.
		/// </summary>
		protected void LoadPanel()
		{
			WindowManager.GetWindow<CharacterSelectionPanel>().gameObject.SetActive(true);
			if (gameObject.activeSelf && gameObject.activeInHierarchy)
			{
				StartCoroutine(WaitForPlayerData());
			}
			else
			{
				gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Example: started at 10.0 s, the panel hides when unlockable data arrives or on the first
		/// frame after 13.0 s. This uses scaled Time.time, unlike the unscaled timer in LateUpdate.
		/// </summary>
		protected IEnumerator WaitForPlayerData()
		{
			loadPanelTime = Time.time;
			while (!UnlockableItemsManager.PlayerUnlockableDataReceived && loadPanelTime + SHOW_PANEL_MAX_DELAY > Time.time)
				yield return null;

			gameObject.SetActive(false);
		}

		/// <summary>
		/// Clears talent buff parameters; sign-in and sign-up both call this before sending their
		/// request.
		/// </summary>
		protected void Reset()
		{
			TalentsBuffManager.ClearAllAffectedParameters();
		}
		
		protected void EditorUpdate()
		{
		}
		
		/// <summary>
		/// Fills the manual login fields and signs in, skipping the animator state check.
		/// </summary>
		private void EditorInit(string loginValue, string passwordValue)
		{
			ShowManualPanels();
			userNameLogin.text = loginValue;
			userPasswordLogin.text = passwordValue;
			OnSignIn (true);
		}

		/// <summary>
		/// Start time for the WaitForPlayerData timeout.
		/// </summary>
		private float loadPanelTime;
	}
}
