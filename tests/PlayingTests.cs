/*
 * Plays the game scene through host commands and checks the tutorial, scoring, health, game over,
 * experience levels, pause and VR head gestures. Most tests store tutorialShown first so that play
 * starts without the tutorial. They then reach attacks through GameTest.Attack, which waits for a
 * hint in the output while turning toward the monsters.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayingTests : GameTest
{
	/// <summary>
	/// The health bar's value is a 0 to 1 slider fraction.
	/// </summary>
	static float HealthBar { get { return Host.Find("HealthBar").GetComponent<Slider>().value; } }

	[Fact]
	public void TutorialTeachesJumpThenCrouchOncePerMode()
	{
		StartNormalGame();
		WaitFor("TutorialHigh = true");
		Run("wait 3");
		Assert.True(Shown("JumpHint"));
		// An upward drag of 200 clears the jump hint; the later downward drag answers the crouch
		// hint.
		Run("drag 0 200", "wait 0.5");
		Assert.False(Shown("JumpHint"));
		WaitFor("TutorialLow = true");
		Run("wait 4");
		Assert.True(Shown("CrouchHint"));
		Run("drag 0 -200");
		WaitFor("Monster1AttackIndicator: TutorialLow = false");
		Run("wait 0.1");
		// The tutorial is recorded per mode, so finishing it in normal mode leaves the VR flag at
		// 0.
		Assert.Equal(1, PlayerPrefs.GetInt("tutorialShown"));
		Assert.Equal(0, PlayerPrefs.GetInt("tutorialShownVR"));
	}

	[Fact]
	public void DodgeScoresAndMissCostsHealthThatRegenerates()
	{
		PlayerPrefs.SetInt("tutorialShown", 1);
		StartNormalGame();
		// The first attack is dodged, for a score of 1 that is also stored as the high score.
		Attack(true);
		Run("wait 1.2");
		Assert.Equal("1", TextOf("Score"));
		Assert.Equal(1, PlayerPrefs.GetInt("highScore"));
		float side = Gameplay.enemiesRoot.transform.rotation.eulerAngles.y;
		Attack(false);
		Run("wait 1.1");
		// The test expects one missed attack to leave the bar at 0.75, and three more seconds to
		// refill it to 0.8.
		Assert.Equal(0.75f, HealthBar, 2);
		// After the missed attack, the monsters come from another side.
		Assert.NotEqual(side, Gameplay.enemiesRoot.transform.rotation.eulerAngles.y);
		Run("wait 3");
		Assert.Equal(0.8f, HealthBar, 2);
	}

	[Fact]
	public void GameOverFillsTheXpBarAndUnlocksMonster3()
	{
		PlayerPrefs.SetInt("tutorialShown", 1);
		// 99 stored experience plus the single point scored should be enough for level 2 and
		// Monster3.
		PlayerPrefs.SetInt("playerExperience", 99);
		StartNormalGame();
		Attack(true);
		// Misses attacks one by one until the output shows the death trigger.
		while (!output.ToString().Contains("trigger Die")) { Attack(false); Run("wait 1"); }
		Run("wait 10");
		Assert.Equal("1", TextOf("SummaryScore"));
		Assert.Equal("1", TextOf("SummaryHighScore"));
		Assert.Equal("2", TextOf("Level"));
		Assert.Equal(1, PlayerPrefs.GetInt("Monster3"));
		Assert.Equal(Gameplay.cubeZonePosition.position.z, Gameplay.playerCam.transform.position.z);
		Run("click OnCubeExpand");
		Assert.False(Shown("Rain"));
		Run("click OnRestartClicked", "wait 0.1");
		Assert.Equal("GameScene", Engine.sceneName);
		// monstersCount is private, so reflection reads it; the restarted game expects three
		// monsters now that Monster3 is unlocked.
		Assert.Equal(3, typeof(GameplayManager).GetField("monstersCount", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Gameplay));
	}

	[Fact]
	public void XpBarCrossesSeveralLevelsAtOnce()
	{
		PlayerPrefs.SetInt("tutorialShown", 1);
		StartNormalGame();
		Object.FindObjectOfType<InGameUIManager>().SetGameSummaryScore(350);
		Run("wait 15");
		Assert.Equal("3", TextOf("Level"));
		// 350 experience is expected to reach level 3, with 50 of the next 300 filled on the bar.
		Assert.Equal(50f / 300, Host.Find("XpBar").GetComponent<Slider>().value, 3);
		Assert.Equal(1, PlayerPrefs.GetInt("Monster4"));
	}

	[Fact]
	public void PauseStopsTheGameUntilResumed()
	{
		PlayerPrefs.SetInt("tutorialShown", 1);
		StartNormalGame();
		Run("key Escape");
		float time = Time.time;
		Run("wait 2");
		// Game time does not move while paused, even across two seconds of host waiting.
		Assert.Equal(time, Time.time);
		Assert.True(Shown("PauseMenu"));
		Run("click OnSoundChanged false", "key Escape", "wait 1");
		Assert.False(Shown("PauseMenu"));
		Assert.Equal(0, PlayerPrefs.GetInt("soundVolume"));
		Assert.True(Time.time > time);
	}

	[Theory]
	[InlineData("")]
	[InlineData("LOW_END")]
	public void VrHeadMovementJumpsAndCrouchesButAJoltDoesNot(string flags)
	{
		// The test runs both with no build flags and with LOW_END.
		System.Environment.SetEnvironmentVariable("CX_BUILD_FLAGS", flags);
		PlayerPrefs.SetInt("tutorialShownVR", 1);
		CoreX.CxApi.VR.EnableVR(true);
		Application.LoadLevel("GameScene");
		Run("wait 0.1");
		// A sharp drop in acceleration alone is a jolt and must leave the player idle.
		Input.gyro.userAcceleration = new Vector3(0, -0.8f, 0);
		Input.acceleration = new Vector3(0, -1.8f, 0);
		Run("wait 0.06");
		Assert.Equal(GameplayManager.PlayerState.Idle, Gameplay.playerState);
		Host.Move(0);
		Run("move up");
		Assert.Equal(GameplayManager.PlayerState.Jump, Gameplay.playerState);
		Run("wait 2", "move down");
		Assert.Equal(GameplayManager.PlayerState.Crouch, Gameplay.playerState);
	}
}
