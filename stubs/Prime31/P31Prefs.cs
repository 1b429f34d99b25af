// Stand-in for Prime31's P31Prefs (cloud-backed preferences; on Android they are PlayerPrefs): hands every call on to UnityEngine.PlayerPrefs.
using UnityEngine;

namespace Prime31
{
	public static class P31Prefs
	{
		public static bool hasKey(string key)
		{
			return PlayerPrefs.HasKey(key);
		}

		/// <summary>The stored int, or 0 when the key is missing.</summary>
		public static int getInt(string key)
		{
			return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) : 0;
		}

		/// <summary>The stored string, or string.Empty when the key is missing.</summary>
		public static string getString(string key)
		{
			return PlayerPrefs.HasKey(key) ? (PlayerPrefs.GetString(key) ?? string.Empty) : string.Empty;
		}

		public static void setInt(string key, int val)
		{
			PlayerPrefs.SetInt(key, val);
		}

		public static void setString(string key, string val)
		{
			PlayerPrefs.SetString(key, val);
		}

		public static void removeObjectForKey(string key)
		{
			PlayerPrefs.DeleteKey(key);
		}
	}
}
