using UnityEngine;
using Xunit;

public class PlayingTests : GameTest
{
	[Fact]
	public void TutorialTeachesJumpThenCrouchOncePerMode()
	{
		StartNormalGame();
		WaitFor("TutorialHigh = true");
		Run("wait 3");
		Assert.True(Shown("JumpHint"));
		Run("drag 0 200", "wait 0.5");
		Assert.False(Shown("JumpHint"));
		WaitFor("TutorialLow = true");
		Run("wait 4");
		Assert.True(Shown("CrouchHint"));
		Run("drag 0 -200");
		WaitFor("Monster1AttackIndicator: TutorialLow = false");
		Run("wait 0.1");
		Assert.Equal(1, PlayerPrefs.GetInt("tutorialShown"));
		Assert.Equal(0, PlayerPrefs.GetInt("tutorialShownVR"));
	}

	[Fact]
	public void GameOverAfterFourHits()
	{
		PlayerPrefs.SetInt("tutorialShown", 1);
		PlayerPrefs.SetInt("playerExperience", 99);
		StartNormalGame();
		Attack(true);
		Run("wait 3");
		Assert.Equal("1", TextOf("Score"));
		while (!output.ToString().Contains("trigger Die")) { Attack(false); Run("wait 1"); }
		Run("wait 12");
		System.IO.File.WriteAllText("/tmp/out_" + System.Environment.TickCount64 + ".txt", output.ToString());
		Assert.Equal("1", TextOf("SummaryScore"));
		Assert.Equal(1, PlayerPrefs.GetInt("Monster3"));
	}
}
