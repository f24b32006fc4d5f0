/*
 * Checks what LoadScene does at the first and the second start on a fresh data folder: the first
 * start gives coins, puts the database files in the data folder and saves a language taken from
 * the UI culture. A second start keeps the coins, the game state and the saved language, while the
 * questions file is written again.
 */
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : SceneTest {

	[Fact]
	public void FirstStartGivesCoinsCopiesTheDatabasesAndChoosesTheLanguage() {
		// SceneTest sets the invariant culture, whose English name does not parse to a
		// SystemLanguage, so the game falls back to English.
		Program.LoadScene();

		Assert.Equal(MyGameConstants.COIN_FIRST_TIME, MyPlayerPrefsManager.loadCoin());
		Assert.Equal("URI=file:" + Application.persistentDataPath + "/libgamestate.dll", MyGameConstants.DB_CONNECTION_STRING_FILE_GAMESTATE);
		Assert.True(File.Exists(DataFile("libquest.dll")) && File.Exists(DataFile("libgamestate.dll")) && File.Exists(DataFile("libhint_v1.dll")));
		Assert.Equal("English", MyPlayerPrefsManager.loadLanguage());
		Assert.Equal("English", Localization.language);
		Assert.True(GameObject.Find("MainMenu").activeSelf);
	}

	[Fact]
	public void SecondStartKeepsCoinsGameStateAndLanguageButCopiesQuestionsAgain() {
		Program.LoadScene();
		MyPlayerPrefsManager.saveCoin(40);
		File.WriteAllText(DataFile("libgamestate.dll"), "saved game");
		File.WriteAllText(DataFile("libquest.dll"), "old questions");
		// Changed only before the second start, so the saved English must win over Spanish.
		CultureInfo.CurrentUICulture = new CultureInfo("es-ES");

		Program.LoadScene();

		Assert.Equal(40, MyPlayerPrefsManager.loadCoin());
		Assert.Equal("saved game", File.ReadAllText(DataFile("libgamestate.dll")));
		// The questions file is replaced on every start, so the text written above is gone.
		Assert.Equal("", File.ReadAllText(DataFile("libquest.dll")));
		Assert.Equal("English", MyPlayerPrefsManager.loadLanguage());
	}

	[Theory]
	[InlineData("es-ES", "Spanish")]
	[InlineData("de-DE", "English")]
	public void DeviceLanguageIsTakenOnlyWhenTheGameHasIt(string culture, string language) {
		// German is a SystemLanguage value, yet English is expected, so only languages the game
		// offers are taken.
		CultureInfo.CurrentUICulture = new CultureInfo(culture);

		Program.LoadScene();

		Assert.Equal(language, MyPlayerPrefsManager.loadLanguage());
		Assert.Equal(language, Localization.language);
	}
}
