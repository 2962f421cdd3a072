// Stand-in for Google Play Games: the Local sign-in platform under the Play Games name.
// Activate() makes the single instance the active Social platform (sign-in state is Local's).
// Test-facing: PlayGamesPlatform.Instance, PlayGamesPlatform.DebugLogEnabled. Reset on Engine.Cleared.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : Local
	{
		public static bool DebugLogEnabled;

		static PlayGamesPlatform instance;

		static PlayGamesPlatform()
		{
			Engine.Cleared += Reset;
		}

		static void Reset()
		{
			DebugLogEnabled = false;
			instance = null;
		}

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null)
					instance = new PlayGamesPlatform();
				return instance;
			}
		}

		public static PlayGamesPlatform Activate()
		{
			Debug.Log("PlayGamesPlatform: Activate");
			Social.Active = Instance;
			return Instance;
		}
	}
}
