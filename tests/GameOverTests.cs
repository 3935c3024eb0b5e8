/*
 * Checks the Game Over scene against its numbered rules. Each test enters the scene with chosen
 * PlayerPrefs, drives it with host commands such as click and wait, and reads back its panels,
 * texts, PlayerPrefs, the loaded scene name and printed lines. Enter puts the scene name ahead of
 * the Key=Value prefs. Text reads the TextMesh that Scenes.Build adds to each text object.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameOverTests : Play {

	GameOver Enter(params string[] prefs) {
		return Enter<GameOver>(prefs.Prepend("Game Over").ToArray());
	}

	static string Text(GameObject o) {
		return o.GetComponent<TextMesh>().text;
	}

	[Fact]
	public void R1_CompletionShowsItsPanelClipNextAndTexts() {
		GameOver g = Enter("GameOver=LevelComplete", "Level=5", "Time=42", "Earning=150");
		Assert.True(g.levelComplete.activeSelf && g.nextButton.activeSelf);
		Assert.Contains("Game Over plays levelCompleteClip", Printed);
		// The texts carry their own leading spaces: Time=42 shows as " 42 Sec" and Earning=150 as
		// " $ 150", while the level number shows bare.
		Assert.Equal(new[] { "5", " 42 Sec", " $ 150" }, new[] { Text(g.levelTxt), Text(g.timeTxt), Text(g.earningTxt) });
	}

	[Theory]
	[InlineData("TimeUp", "timeUp", "gameOverClip")]
	[InlineData("Crash", "crash", "gameOverClip")]
	[InlineData("LevelSkipped", "levelskipped", "levelCompleteClip")]
	public void R1_OtherOutcomesShowTheirPanelAndClip(string outcome, string panel, string clip) {
		GameOver g = Enter("GameOver=" + outcome, "Level=5");
		Assert.True(Find(panel).activeSelf);
		Assert.False(g.levelComplete.activeSelf);
		Assert.Contains("Game Over plays " + clip, Printed);
		bool skipped = outcome == "LevelSkipped";
		Assert.Equal(skipped, g.nextButton.activeSelf);
		// A skipped level hides restart and its earning and time texts; every other outcome shows
		// them.
		Assert.Equal(!skipped, g.restartButton.activeSelf && g.earningTxt.activeSelf && g.timeTxt.activeSelf);
	}

	[Theory]
	[InlineData("LevelComplete", "levelComplete")]
	[InlineData("LevelSkipped", "levelskipped")]
	public void Level20ShowsItsPanelWithoutNext(string outcome, string panel) {
		Enter("GameOver=" + outcome, "Level=20");
		Assert.True(Find(panel).activeSelf);
		Assert.False(Find("nextButton").activeSelf);
	}

	[Theory]
	[InlineData("LevelComplete", 5, 6)]
	[InlineData("LevelSkipped", 5, 6)]
	[InlineData("LevelComplete", 7, 7)]
	public void R2_OnlyTheHighestUnlockedLevelUnlocksTheNext(string outcome, int unlocked, int expected) {
		// Level 5 with UnlockedLevel 5 raises it to 6, but with 7 already unlocked it stays 7.
		Enter("GameOver=" + outcome, "Level=5", "UnlockedLevel=" + unlocked);
		Assert.Equal(expected, PlayerPrefs.GetInt("UnlockedLevel"));
	}

	[Fact]
	public void R3_EnteringAddsEarningToTotal() {
		GameOver g = Enter("GameOver=LevelComplete", "Level=5", "Earning=150", "TotalEarning=100");
		Assert.Equal(250, PlayerPrefs.GetInt("TotalEarning"));
		Assert.Equal(250, g.totalEarning);
	}

	[Theory]
	[InlineData("dialogYesButton", "OpenURL market://details?id=com.example.cargotransporter", 1)]
	[InlineData("dialogfbButton", "OpenURL https://www.facebook.com/examplestudio", 1)]
	[InlineData("dialogNoButton", null, 0)]
	public void R4_RatingDialogSlidesUpAndEachAnswerSlidesItDown(string button, string url, int rateUs) {
		GameOver g = Enter("GameOver=LevelComplete", "Level=5");
		// wait 1.2 runs Math.Round(1.2 × 30) = 36 frames. Scenes.Build starts the dialog 5 below
		// its spot, so by then it has slid from y -5 to 0.
		Do("wait 1.2");
		Assert.Equal(0f, g.dialog.transform.position.y, 2);
		Do("click " + button, "wait 1.2");
		Assert.Equal(-5f, g.dialog.transform.position.y, 2);
		Assert.Equal(rateUs, PlayerPrefs.GetInt("RateUs"));
		Assert.Equal(url != null, Printed.Contains(url ?? "OpenURL"));
	}

	[Fact]
	public void R5_RestartShowsLoadingThenTheAdAndReloadsTheLevel() {
		GameOver g = Enter("GameOver=Crash", "Level=5");
		// 1.8 s is 54 frames, which is too soon for the ad. 0.3 s more (9 frames, 2.1 s in all)
		// lets the restart go through.
		Do("click restartButton", "wait 1.8");
		Assert.True(g.loading.activeSelf);
		Assert.DoesNotContain("interstitial shown", Printed);
		Do("wait 0.3");
		Assert.Equal("Level5", Application.loadedLevelName);
		Assert.Contains("AdMob: interstitial shown", Printed);
		Assert.Contains("AdsHandler: new ad loaded", Printed);
	}

	[Fact]
	public void R6_NextShowsLoadingThenLoadsTheNextLevel() {
		GameOver g = Enter("GameOver=LevelComplete", "Level=5");
		Do("click nextButton");
		Assert.True(g.loading.activeSelf);
		Do("wait 2.1");
		Assert.Equal(6, PlayerPrefs.GetInt("Level"));
		Assert.Equal("Level6", Application.loadedLevelName);
		Assert.Contains("AdMob: interstitial shown", Printed);
	}

	[Fact]
	public void R7_MainMenuShowsLoadingAndLoadsTheMenu() {
		GameOver g = Enter("GameOver=Crash", "Level=5");
		Do("click mainMenuButton");
		Assert.True(g.loading.activeSelf);
		// One click and its frame are enough, because the load queued by the click runs at the end
		// of that frame. g still holds the old scene's objects, since Load only empties the object
		// list.
		Assert.Equal("Main Menu", Application.loadedLevelName);
	}

	[Fact]
	public void R8_HeldAndroidKeyStoresUnityadAndIgnoresTheClick() {
		GameOver g = Enter("GameOver=Crash", "Level=5", "unityad=1");
		// The key goes straight into Input so it is held during the click's frame, and Do clears
		// the keys afterwards. The stub platform is Android, so the key counts.
		Input.keys.Add(KeyCode.Escape);
		Do("click mainMenuButton");
		Assert.Equal(0, PlayerPrefs.GetInt("unityad"));
		Assert.False(g.loading.activeSelf);
		Assert.Equal("Game Over", Application.loadedLevelName);
	}
}
