/*
 * Signs in to Game Center through Social.localUser and reports the result to one callback. The
 * authentication handler races a five-second polling coroutine. GetToken resets the shared static
 * token state and starts the coroutine. If the handler runs first, it stops the coroutine via
 * Break and calls back itself; if the coroutine has already ended, the handler does nothing, so
 * normally only one side reports.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using SolleTia.BackEnd;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class IOSSupprot : MonoBehaviour {
	private static IOSSupprot  This = null;

	// Use this for initialization
	void Start ()
	{
        This = this;
	}
	
	protected static string _getedToken;

	public static string Token => _getedToken;

	protected static bool _hasToken;
	protected Coroutine _loginCoroutine;

	public static void Break()
	{
		if (This._loginCoroutine != null)
		{
			This.StopCoroutine(This._loginCoroutine);
			This._loginCoroutine = null;
		}
	}

	public static void GetToken(PlayFabCtrl.CallBackWithError callBack)
	{
		if (This._loginCoroutine != null)
		{
			This.StopCoroutine(This._loginCoroutine);
		}

		_hasToken = false;
		_getedToken = string.Empty;

		This._loginCoroutine = This.StartCoroutine(This.LoginWithGameCenterCoroutine(callBack));

		Social.localUser.Authenticate(success =>
		{
			// A null coroutine means the timeout already reported failure, so a late answer is
			// ignored.
			if (This._loginCoroutine == null)
				return;

			Break();

			if (success)
			{
				_hasToken = true;
				_getedToken = Social.localUser.id;
				callBack(true);
			}
			else
			{
				_hasToken = false;
				callBack(false, "Game Center not available. Check you phone settings.");
			}
		});
	}

	protected IEnumerator LoginWithGameCenterCoroutine(PlayFabCtrl.CallBackWithError callBack)
	{
		var startTime = Time.time;
		// Polls once per frame for up to five seconds of Time.time, which does not advance while
		// timeScale is zero.
		while (Time.time - startTime < 5f)
		{
			yield return null;

			if (_hasToken)
			{
				if (!string.IsNullOrEmpty(_getedToken))
				{
					_loginCoroutine = null;
					callBack(true);
					yield break;
				}
				else
				{
					_loginCoroutine = null;
					callBack(false, "Error: Can't get Game Center Token.");
					yield break;
				}
			}
		}

		_loginCoroutine = null;
		callBack(false, "Game Center connection failed.\n1)Check you internet connection.\n2)Chec you Game Center settings.\n3)Restart game.");
	}

}
