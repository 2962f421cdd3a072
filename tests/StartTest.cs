/*
 * Checks that a first launch seeds the saved values and menu text, and that after Engine.Run(1f)
 * the main menu sits at the origin and the expected message was logged.
 */
using UnityEngine;
using Xunit;

public class StartTest : GameTest
{
	[Fact]
	public void FirstStartCreatesTheSaveAndShowsTheMainMenu()
	{
		Start();
		Assert.Equal("750", DataBase.instance.Get("Gold"));
		Assert.Equal("100", DataBase.instance.Get("Level1"));
		// The settings are stored as the string "True", not as booleans.
		foreach (var key in new[] { "Sound", "Music", "Notification" })
			Assert.Equal("True", DataBase.instance.Get(key));
		Assert.Equal("750", Scene.Text("gold"));
		Assert.Equal("0/20", Scene.Text("bonus_stars"));
		Assert.Equal("exit", GUIController.instance.method);
		Engine.Run(1f);
		Assert.Equal(Vector3.zero, At("MainMenu"));
		Assert.True(Logged("Не скачалось"));
	}
}
