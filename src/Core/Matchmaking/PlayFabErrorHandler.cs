/*
 * Logs a PlayFab error's message, fires and then clears a one-shot error callback, and logs every
 * detail string.
 */
using System;
using PlayFab;
using UnityEngine;

namespace Core.Matchmaking
{
	public class PlayFabErrorHandler
	{
		private static Action<PlayFabError> onErrorAction;

		public static void HandlePlayFabError(PlayFabError error)
		{
			Debug.LogError(error.ErrorMessage);

			onErrorAction?.Invoke(error);
			onErrorAction = null;

			if (error.ErrorDetails == null)
				return;

			foreach (var kv in error.ErrorDetails)
				foreach (string value in kv.Value)
					Debug.LogError(value);
		}
	}
}
