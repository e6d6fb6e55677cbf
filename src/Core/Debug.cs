/*
 * Wraps Unity's console logging and adds an optional plain-text log file. Every Log method puts a
 * category tag and the local time in front of the message before passing it to UnityEngine.Debug.
 * The file path runs on shared static state. WriteInFile picks a name on first use, opens an
 * appending stream and folds runs of identical lines into one repeat marker. RenameFile later
 * closes the stream and moves the file to a lobby-based name, and the next write reopens it there.
 * The drawing helpers forward straight to Unity's scene-view debug drawing.
 */
using System.IO;
using System.Text;
using UnityEngine;
using Object = System.Object;

namespace Core
{
	/// <summary>
	/// Shares its name with UnityEngine.Debug, so inside namespace Core an unqualified Debug
	/// resolves to this class. That is why every call here names UnityEngine.Debug in full.
	/// </summary>
	public static class Debug
	{
		/// <summary>
		/// Each prefix ends with a space and is placed in brackets before the time, so a server
		/// line reads "[[Server]  14:05:09] text" with two spaces.
		/// </summary>
		private const string PREFIX_COMMON = "[Common] ";
		private const string PREFIX_SERVER = "[Server] ";
		private const string PREFIX_CONNECTION = "[Connection] ";
		private const string PREFIX_NETWORK_MESSAGES = "[Msg] ";
		private const string PREFIX_GAME_STATES = "[GameStates] ";
		private const string PREFIX_USERS = "[Users] ";
		private const string PREFIX_MATCH_MAKING = "[MatchMaking] ";
		private const string PREFIX_SKILLS = "[Skills] ";
		private const string PREFIX_PLAYFAB = "[PlayFab] ";
		private const string PREFIX_UI = "[UI] ";
		private const string PREFIX_COLLISIONS = "[Collisions] ";
		private const string PREFIX_VISUAL = "[Visual] ";
		private const string PREFIX_ANALYTICS = "[Analytics] ";
		private const string PREFIX_LOADING = "[Loading] ";
		private const string PREFIX_MAGICALLY = "[MAGIC] ";

		/// <summary>
		/// Evaluated on every call and gives the 24-hour local clock without a date.
		/// </summary>
		private static string LogTime
		{
			get
			{
				return System.DateTime.Now.ToString("HH:mm:ss");
			}
		}

		/// <summary>
		/// Relative log path; it stays empty until the first WriteInFile, and RenameFile replaces
		/// it.
		/// </summary>
		private static string fileName;
		/// <summary>
		/// Open append stream; it is null before the first write and after RenameFile, which forces
		/// the next write to reopen the file.
		/// </summary>
		private static FileStream writeStream;
		/// <summary>
		/// "Log" followed by DateTime.Now in the current culture's default format, kept with its
		/// spaces and colons. RenameFile reuses it so the renamed file keeps the start stamp.
		/// </summary>
		private static string dateName;

		/// <summary>
		/// Does nothing unless file logging is on and a file has already been started by
		/// WriteInFile.
		/// </summary>
		public static void RenameFile(string lobbyId)
		{
			if (!WriteLogFile()) return;

			if (string.IsNullOrEmpty(dateName) || string.IsNullOrEmpty(fileName)) return;


			string oldFileName = Path.GetFullPath(fileName);
			// Cuts the full path at "Id." and appends the lobby part, so with lobbyId "42" a path
			// ending "__Id.a1b2c3.txt" ends "__Lobby_42.txt" instead.
			string newFileName = oldFileName.Remove(oldFileName.IndexOf("Id.")) + string.Format("Lobby_{0}.txt", lobbyId);

			// Built relative and cleaned the same way as in WriteInFile, so it names the moved
			// file and later writes append to it.
			var newFileNameKey = string.Format("ServersLogs\\{0}__Lobby_{1}.txt", dateName, lobbyId).Replace(" ", string.Empty).Replace(":", ".");


			// The file must be closed before it can be moved. Clearing the field makes the next
			// WriteInFile open a new stream on the new name.
			if (writeStream != null)
			{
				writeStream.Close();
				writeStream = null;
			}
			// File.Move throws if the source is missing or a file with the new name already
			// exists.
			File.Move(oldFileName, newFileName);
			fileName = newFileNameKey;
		}

		public static void WriteInFile(string text)
		{
			if (!WriteLogFile()) return;

			if (string.IsNullOrEmpty(fileName))
			{
				dateName = string.Format("Log{0}", System.DateTime.Now);
				// In the path, spaces are removed and every colon becomes a dot. The name is
				// followed by "__Id." and the first six hex digits of a new GUID.
				fileName = string.Format("ServersLogs\\{0}__Id.{1}.txt", dateName, System.Guid.NewGuid().ToString().Substring(0, 6)).Replace(" ", string.Empty).Replace(":", ".");
			}

			if (writeStream == null)
			{
				// The folder is created only when the path has one; CreateDirectory does nothing
				// if it already exists.
				var dirname = Path.GetDirectoryName(fileName);
				if (!string.IsNullOrEmpty(dirname))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(fileName));
				}
				// Append mode keeps whatever the file already holds.
				writeStream = new FileStream(fileName, FileMode.Append, FileAccess.Write);
			}

			// Writing "a", "a", "a", "b" stores "a", then the marker with 2, then "b". The marker
			// is written only once a different line arrives.
			if (lastWritedText == text)
			{
				repeatTextCount++;
				return;
			}

			if (repeatTextCount > 0)
			{
				// GetBytes does not emit the byte-order mark, so the marker and each line are
				// plain UTF-8 bytes.
				byte[] titleRepeat = (new UTF8Encoding(true)).GetBytes(string.Format("-=< previous line REPEATED {0} more times >=-\n", repeatTextCount));
				writeStream.Write(titleRepeat, 0, titleRepeat.Length);
				writeStream.Flush();
			}

			lastWritedText = text;
			repeatTextCount = 0;

			byte[] title = (new UTF8Encoding(true)).GetBytes(text + "\n");

			writeStream.Write(title, 0, title.Length);
			// Flushing after every line leaves the file current even if the process ends abruptly.
			writeStream.Flush();
		}

		public static void Close()
		{
			if (!WriteLogFile()) return;

			writeStream.Close();
		}

		/// <summary>
		/// Read on every call, so a change to the session flag takes effect on the next file
		/// operation.
		/// </summary>
		public static bool WriteLogFile()
		{
			return Client.PlayFabSessionController.WriteLogFile;
		}

		public static void Log(Object message)
		{
			UnityEngine.Debug.Log(string.Format("[{0} {1}] ", PREFIX_COMMON, LogTime) + message);
		}

		public static void LogWarning(Object message)
		{
			UnityEngine.Debug.LogWarning(string.Format("[{0} {1}] ", PREFIX_COMMON, LogTime) + message);
		}

		public static void LogError(Object message)
		{
			UnityEngine.Debug.LogError(string.Format("[{0} {1}] ", PREFIX_COMMON, LogTime) + message);
		}

		/// <summary>
		/// A null args array is replaced by an empty one. The prefix is added to the format string
		/// and holds no braces, so it does not disturb the placeholders.
		/// </summary>
		public static void LogFormat(string format, params Object[] args)
		{
			UnityEngine.Debug.LogFormat(string.Format("[{0} {1}] ", PREFIX_COMMON, LogTime) + format, args ?? new Object[0]);
		}

		public static void LogSkills(Object message)
		{
			UnityEngine.Debug.Log(string.Format("[{0} {1}] ", PREFIX_SKILLS, LogTime) + message);
		}

		public static void LogErrorSkills(Object message)
		{
			UnityEngine.Debug.LogError(string.Format("[{0} {1}] ", PREFIX_SKILLS, LogTime) + message);
		}

		public static void LogServer(Object message)
		{
			UnityEngine.Debug.Log(string.Format("[{0} {1}] ", PREFIX_SERVER, LogTime) + message);
		}

		public static void LogErrorServer(Object message)
		{
			UnityEngine.Debug.LogError(string.Format("[{0} {1}] ", PREFIX_SERVER, LogTime) + message);
		}

		public static void LogGameStates(Object message)
		{
			UnityEngine.Debug.Log(string.Format("[{0} {1}] ", PREFIX_GAME_STATES, LogTime) + message);
		}

		public static void LogErrorGameStates(Object message)
		{
			UnityEngine.Debug.LogError(string.Format("[{0} {1}] ", PREFIX_GAME_STATES, LogTime) + message);
		}

		public static void LogAnalytics(Object message)
		{
			UnityEngine.Debug.Log(string.Format("[{0} {1}] ", PREFIX_ANALYTICS, LogTime) + message);
		}

		public static void LogErrorAnalytics(Object message)
		{
			UnityEngine.Debug.LogError(string.Format("[{0} {1}] ", PREFIX_ANALYTICS, LogTime) + message);
		}

		public static void LogNetworkMessage(Object message)
		{
			UnityEngine.Debug.Log(string.Format("[{0} {1}] ", PREFIX_NETWORK_MESSAGES, LogTime) + message);
		}

		public static void LogErrorNetworkMessage(Object message)
		{
			UnityEngine.Debug.LogError(string.Format("[{0} {1}] ", PREFIX_NETWORK_MESSAGES, LogTime) + message);
		}

		public static void LogConnection(Object message)
		{
			UnityEngine.Debug.Log(string.Format("[{0} {1}] ", PREFIX_CONNECTION, LogTime) + message);
		}

		public static void LogErrorConnection(Object message)
		{
			UnityEngine.Debug.Log(string.Format("[{0} {1}] ", PREFIX_CONNECTION, LogTime) + message);
		}

		public static void LogUsers(Object message)
		{
			UnityEngine.Debug.Log(string.Format("[{0} {1}] ", PREFIX_USERS, LogTime) + message);
		}

		public static void LogErrorUsers(Object message)
		{
			UnityEngine.Debug.LogError(string.Format("[{0} {1}] ", PREFIX_USERS, LogTime) + message);
		}

		public static void LogMatchMaking(Object message)
		{
			UnityEngine.Debug.Log(string.Format("[{0} {1}] ", PREFIX_MATCH_MAKING, LogTime) + message);
		}

		public static void LogErrorMatchMaking(Object message)
		{
			UnityEngine.Debug.LogError(string.Format("[{0} {1}] ", PREFIX_MATCH_MAKING, LogTime) + message);
		}

		public static void LogPlayFab(Object message)
		{
			UnityEngine.Debug.Log(string.Format("[{0} {1}] ", PREFIX_PLAYFAB, LogTime) + message);
		}

		public static void LogErrorPlayFab(Object message)
		{
			UnityEngine.Debug.LogError(string.Format("[{0} {1}] ", PREFIX_PLAYFAB, LogTime) + message);
		}

		public static void LogUI(Object message)
		{
			UnityEngine.Debug.Log(string.Format("[{0} {1}] ", PREFIX_UI, LogTime) + message);
		}

		public static void LogErrorUI(Object message)
		{
			UnityEngine.Debug.LogError(string.Format("[{0} {1}] ", PREFIX_UI, LogTime) + message);
		}

		public static void LogCollisions(Object message)
		{
		}
		public static void LogErrorCollisions(Object message)
		{
			UnityEngine.Debug.LogError(string.Format("[{0} {1}] ", PREFIX_COLLISIONS, LogTime) + message);
		}

		public static void LogVisuals(Object message)
		{
			UnityEngine.Debug.Log(string.Format("[{0} {1}] ", PREFIX_VISUAL, LogTime) + message);
		}

		public static void LogErrorVisuals(Object message)
		{
			UnityEngine.Debug.LogError(string.Format("[{0} {1}] ", PREFIX_VISUAL, LogTime) + message);
		}

		public static void LogLoading(Object message)
		{
			UnityEngine.Debug.Log(string.Format("[{0} {1}] ", PREFIX_LOADING, LogTime) + message);
		}

		public static void LogSomeMagic(Object message)
		{
			UnityEngine.Debug.Log(string.Format("[{0} {1}] ", PREFIX_MAGICALLY, LogTime) + message);
		}
		public static void LogErrorSomeMagic(Object message)
		{
			UnityEngine.Debug.LogError(string.Format("[{0} {1}] ", PREFIX_MAGICALLY, LogTime) + message);
		}

		/// <summary>
		/// Shared by WriteInFile to detect consecutive duplicates and count how many were skipped.
		/// </summary>
		private static string lastWritedText;
		private static int repeatTextCount;


		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
			UnityEngine.Debug.DrawLine(start, end, color);
		}

		/// <summary>
		/// A call with only three arguments binds to the overload above, because C# prefers the
		/// candidate that needs no default arguments.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0.0f)
		{
			UnityEngine.Debug.DrawLine(start, end, color, duration);
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0.0f)
		{
			UnityEngine.Debug.DrawRay(start, dir, color, duration);
		}

		public static void Break()
		{
			UnityEngine.Debug.Break();
		}

		public static void DrawAttentionPosition(Vector3 position, Color color = new Color(), float time = 5, float size = 10)
		{
			// new Color() is all zeros, which is the parameter's default, so it means "no colour
			// given"; passing fully transparent black also draws yellow.
			if (color.Equals(new Color()))
			{
				color = Color.yellow;
			}
			// With size 10, one ray goes 10 straight up and the other two end 5 up and 5 to the
			// right or left, forming a three-pronged mark shown for time seconds.
			UnityEngine.Debug.DrawRay(position, Vector3.up * size, color, time);
			UnityEngine.Debug.DrawRay(position, Vector3.up * size / 2f + Vector3.right * size / 2f, color, time);
			UnityEngine.Debug.DrawRay(position, Vector3.up * size / 2f - Vector3.right * size / 2f, color, time);
		}
	}
}
