using UnityEngine;
using Facebook;

/// <summary>
/// Posts about the game on the player's social pages.
/// </summary>
public class SocialNetworks : MonoBehaviour
{
	public static SocialNetworks instance { get; private set; }

	public string link = "http://studio.example";

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Needs FB to be initialised and logged in first (FBScript does both).
	/// </summary>
	public void PostFacebook()
	{
		FB.Feed(
			link: link,
			linkName: "Color Flood",
			linkCaption: "Fill the whole board with one colour",
			linkDescription: "Flood the board with colours in as few steps as you can. Come and play!",
			callback: FeedCallback);
	}

	void FeedCallback(FBResult result)
	{
		if (!string.IsNullOrEmpty(result.Error))
			Debug.Log("FB feed error: " + result.Error);
		else
			Debug.Log("FB feed posted: " + result.Text);
	}
}
