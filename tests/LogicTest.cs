// The own logic that needs no scene: LocalizationText (static texts by language) and DataBase
// (the save's shift encoding over PlayerPrefs).
using UnityEngine;
using Xunit;

public class LogicTest
{
	[Fact]
	public void LocalizationSwitchesCaseFallbackAndKeepsRemoteText()
	{
		try
		{
			LocalizationText.SetLanguage("ru");
			Assert.Equal("Рекорд: @", LocalizationText.GetText("highscore"));
			LocalizationText.SetLanguage("En");
			Assert.Equal("Best: @", LocalizationText.GetText("highscore"));
			LocalizationText.SetLanguage("de"); // not in the file: English
			Assert.Equal("Best: @", LocalizationText.GetText("highscore"));

			LocalizationText._content["remote"] = "from the server";
			LocalizationText.SetLanguage("DE"); // the same language: kept
			Assert.Equal("from the server", LocalizationText.GetText("remote"));
			LocalizationText.SetLanguage("ru"); // another language: reloaded
			Assert.False(LocalizationText._content.ContainsKey("remote"));
		}
		finally
		{
			LocalizationText.SetLanguage("en");
		}
	}

	[Fact]
	public void DataBaseStoresShiftedAndReadsBack()
	{
		Engine.Clear();
		var db = new GameObject("DataBase").AddComponent<DataBase>();
		Assert.Equal("null", db.Get("Gold"));
		db.Set("Gold", "750");
		Assert.Equal("750", db.Get("Gold"));
		Assert.True(db.Has("Gold"));
		Assert.False(PlayerPrefs.HasKey("Gold"));
		Assert.Equal("?=8", PlayerPrefs.GetString("Owtl")); // every char + 8
	}
}
