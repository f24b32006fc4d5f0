/*
 * Exercises the hint dialog through typed commands: its setters are sent by name, it is shown
 * through GameManager, and the buttons are clicked. answer holds the dialog's last response and
 * stays null until one comes, which lets a test see that a click on the hidden dialog gives none.
 */
using UnityEngine;
using Xunit;

public class HintDialogTests : SceneTest {
	private bool? answer;

	public HintDialogTests() {
		Program.LoadScene();
		// Set after LoadScene, so it replaces the scene's logging handler.
		GameObject.Find("HintDialogBox").GetComponent<MyHintDialogBoxManager>().dialogBoxDelegate = response => answer = response;
	}

	[Fact]
	public void OkConfirmsTheChosenHint() {
		// The title and message hold spaces; send keeps everything after the method name as one
		// value.
		string shown = Type("send HintDialogBox set_HintType HINT_SHOW_LETTER", "send HintDialogBox set_TitleText Show a letter",
			"send HintDialogBox set_MessageText It costs 200 coins", "send GameManager ShowScreen HintDialogBox");
		Assert.Contains("Title text: Show a letter", shown);
		Assert.Contains("Message text: It costs 200 coins", shown);
		Assert.Contains("HintDialogBox shown", shown);

		string clicked = Type("click OkButton");

		Assert.Contains("Sound played: click", clicked);
		Assert.False(GameObject.Find("HintDialogBox").activeSelf);
		Assert.True(answer);
	}

	[Theory]
	[InlineData(MyHintEnum.HINT_SOLVE_QUESTION, "SolveHintIcon")]
	[InlineData(MyHintEnum.HINT_SHOW_LETTER, "ShowLetterHintIcon")]
	[InlineData(MyHintEnum.HINT_REMOVE_LETTER, "RemoveLetterHintIcon")]
	public void OnlyTheChosenHintsIconIsOn(MyHintEnum hint, string icon) {
		Type("send HintDialogBox set_HintType " + hint);

		foreach (string name in new[] { "SolveHintIcon", "ShowLetterHintIcon", "RemoveLetterHintIcon" })
			Assert.Equal(name == icon, GameObject.Find(name).GetComponent<UISprite>().enabled);
	}

	[Theory]
	[InlineData("OkButton", true)]
	[InlineData("CancelButton", false)]
	public void EachButtonAnswersOnceUntilShownAgain(string button, bool response) {
		Type("send GameManager ShowScreen HintDialogBox", "click " + button);
		Assert.Equal(response, answer);

		answer = null;
		// The button of a dialog already closed must print nothing and give no answer until the
		// dialog is shown again.
		Assert.Equal("", Type("click " + button));
		Assert.Null(answer);

		Type("send GameManager ShowScreen HintDialogBox", "click " + button);
		Assert.Equal(response, answer);
	}

	[Fact]
	public void GoBackNeverPassesTheFirstScreen() {
		// The second GoBack finds only MainMenu left and changes nothing.
		Type("send GameManager ShowScreen HintDialogBox", "send GameManager GoBack", "send GameManager GoBack");

		Assert.False(GameObject.Find("HintDialogBox").activeSelf);
		Assert.True(GameObject.Find("MainMenu").activeSelf);
	}
}
