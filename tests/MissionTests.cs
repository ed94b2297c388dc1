/*
 * Plays whole missions through Game to check timers, HUD layout, losing, clearing, pausing,
 * replaying and exiting. Mission numbers start at zero, so mission 1 shows the mission2_ HUD
 * objects and mission 5 the mission6_ ones. Ad and screen calls are read back as strings from
 * ConsoliAds.Instance.calls, which Start clears.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionTests
{
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Mission1CountsDownFromSixtyWithTheCannonOnly(bool android)
	{
		Game.Start(0, android);
		Game.Seconds(10);
		// Substring(5) drops the five characters of "Time:"; ten seconds off a sixty-second count
		// must leave 49 or 50.
		Assert.InRange(int.Parse(Game.Label("time_Label").Substring(5)), 49, 50);
		Assert.False(Game.Hud("missile_But").activeSelf);
		Assert.False(Program.Field<UISlider>("missile_Sprite").gameObject.activeSelf);
		Assert.EndsWith("_0", Assert.Single(ConsoliAds.Instance.calls, c => c.StartsWith("LogScreen ")));
	}

	[Theory]
	[InlineData(1, 150, "mission2_alliedforce")]
	[InlineData(2, 200, null)]
	[InlineData(3, 240, null)]
	[InlineData(4, 300, "mission5_Target")]
	[InlineData(5, 400, "mission6_Target")]
	public void EachMissionHasItsCountdownAndShowsItsLevel(int mission, int limit, string shown)
	{
		Game.Start(mission);
		// One frame after Start the label already reads one below the limit, so mission 2, with a
		// limit of 200, shows Time:199.
		Assert.Equal("Time:" + (limit - 1), Game.Label("time_Label"));
		Assert.True(Program.Field<GameObject[]>("missionLevels")[mission].activeSelf);
		Assert.True(Game.Hud("missile_But").activeSelf);
		Assert.Equal(mission == 1, Game.Hud("mission2_alliedforce").activeSelf);
		if (shown != null)
		{
			Assert.True(Game.Hud(shown).activeSelf);
		}
	}

	[Fact]
	public void Mission6SwitchesOnItsBuildingsAndSendsReinforcementsAt150Seconds()
	{
		Game.Start(5);
		Assert.All(Program.Field<GameObject[]>("mission6_tempBuildings"), b => Assert.True(b.GetComponent<BuildingBehaviour>().enabled));
		GameObject reinforcement = Game.Enemy("Reinforcement61");
		// The reinforcement must still be inactive after 149 seconds and active by 151.
		Game.Seconds(149);
		Assert.False(reinforcement.activeSelf);
		Game.Seconds(2);
		Assert.True(reinforcement.activeSelf);
		Assert.Equal(GlobalInfo.AIType.Aggresive, reinforcement.GetComponent<TankBehaviour>().currentType);
	}

	/// <summary>
	/// Each row brings its cause to the edge without a loss, then over it, and the banner shows
	/// within the next frames.
	/// </summary>
	[Theory]
	[InlineData("health", false)]
	[InlineData("health", true)]
	[InlineData("time", false)]
	[InlineData("allies", false)]
	[InlineData("truck", false)]
	public void EachLossShowsGameOverThenTheFailedPanelWithAnAd(string cause, bool android)
	{
		// Only the timeout case plays the sixty-second mission 0; the others play mission 1. Each
		// case first stops just short of a loss: 299 damage and then 1 more makes 300, 58.9
		// seconds and then 0.2 more, and a second missile at AlliedTank2 after fifteen seconds.
		Game.Start(cause == "time" ? 0 : 1, android);
		GameObject gameOver = Game.Hud("gameOver");
		switch (cause)
		{
		case "health":
			GameObject.Find("GameManager").SendMessage("OnDamage", 299.0f, SendMessageOptions.DontRequireReceiver);
			Game.Seconds(1);
			Assert.False(gameOver.activeInHierarchy);
			GameObject.Find("GameManager").SendMessage("OnDamage", 1.0f, SendMessageOptions.DontRequireReceiver);
			break;
		case "time":
			Game.Seconds(58.9f);
			Assert.False(gameOver.activeInHierarchy);
			Game.Seconds(0.2f);
			break;
		case "allies":
			Game.Missile("AlliedTank2");
			Game.Seconds(15);
			Assert.False(gameOver.activeInHierarchy);
			Game.Missile("AlliedTank2");
			Assert.True(Game.WaitUntil(() => Game.Hud("mission2_alliedforce").transform.childCount <= 2, 3));
			break;
		case "truck":
			Assert.True(Game.WaitUntil(() => !Game.Enemy("Truck2").activeSelf, 60));
			break;
		}
		// Game over must show within 0.05 seconds and pause the game with no ad yet; 3.1 seconds
		// later it gives way to the failed panel and the ShowAd 3 call.
		Assert.True(Game.WaitUntil(() => gameOver.activeInHierarchy, 0.05f));
		Assert.True(GlobalInfo.MainGameInfo.pauseFlag);
		Assert.DoesNotContain("ShowAd 3", ConsoliAds.Instance.calls);
		Game.Seconds(3.1f);
		Assert.False(gameOver.activeInHierarchy);
		Assert.True(Game.Hud("failedPanel").activeInHierarchy);
		Assert.Contains("ShowAd 3", ConsoliAds.Instance.calls);
	}

	[Theory]
	[InlineData(false, "12 / 12")]
	[InlineData(true, "10 / 10")]
	public void ClearingMission1RaisesTheMissionAndLeadsThroughTheBriefToMission2(bool android, string stock)
	{
		Game.Start(0, android);
		// Two short bursts clear mission 0, which raises currentMission to 1 and shows the ad at
		// once; the clear panel follows after 1.1 seconds.
		Game.Burst("Truck1", 0.2f);
		Game.Burst("Jeep1", 0.2f);
		Assert.Equal(1, GlobalInfo.MainGameInfo.currentMission);
		Assert.Contains("ShowAd 3", ConsoliAds.Instance.calls);
		Game.Seconds(1.1f);
		Assert.True(Game.Hud("levelClearPanel").activeSelf);
		Game.Do("click OnClearNextPressed");
		Assert.False(Game.Hud("levelClearPanel").activeSelf);
		// Only the brief for the next mission may be shown.
		Assert.Equal(new[] { "MissionBrief2" }, Program.Field<GameObject[]>("missionBrief").Where(b => b.activeInHierarchy).Select(b => b.name));
		Game.Do("click OnClearBackPressed");
		Assert.True(Game.Hud("levelClearPanel").activeSelf);
		Assert.False(Game.Hud("missionBriefPanel").activeSelf);
		Game.Do("click OnClearNextPressed");
		// Play unpauses and starts mission 1, where the missile stock is 12 on desktop and 10 on
		// Android.
		Game.Do("click OnClearPlayPressed");
		Assert.False(GlobalInfo.MainGameInfo.pauseFlag);
		Assert.True(Program.Field<GameObject[]>("missionLevels")[1].activeSelf);
		Assert.Equal(stock, Game.Label("missileCount"));
	}

	[Fact]
	public void ReplayAfterAClearReplaysTheClearedMission()
	{
		Game.Start(0);
		Game.Burst("Truck1", 0.2f);
		Game.Burst("Jeep1", 0.2f);
		Game.Seconds(1.1f);
		MonoBehaviour cleared = MissionScene.controller;
		// Replay must load a new controller, put currentMission back to 0, save MaxLevel as 1 and
		// restart the count at Time:59.
		Game.Do("click OnReplay");
		Assert.NotSame(cleared, MissionScene.controller);
		Assert.Equal(0, GlobalInfo.MainGameInfo.currentMission);
		Assert.Equal(1, PlayerPrefs.GetInt("MaxLevel"));
		Assert.Equal("Time:59", Game.Label("time_Label"));
	}

	[Fact]
	public void AfterTheSixthMissionComingSoonShowsAndGoesBack()
	{
		Game.Start(5);
		// Destroying all of mission 5's enemies clears it within 1.2 seconds and raises
		// currentMission to 6; Next then opens the coming-soon panel instead of a brief.
		foreach (GameObject enemy in MissionScene.enemies[5])
		{
			Object.Destroy(enemy);
		}
		Game.Seconds(1.2f);
		Assert.Equal(6, GlobalInfo.MainGameInfo.currentMission);
		Game.Do("click OnClearNextPressed");
		Assert.True(Game.Hud("comingSoonPanel").activeSelf);
		Assert.False(Game.Hud("levelClearPanel").activeSelf);
		Game.Do("click OnComingSoonBackPressed");
		Assert.False(Game.Hud("comingSoonPanel").activeSelf);
		Assert.True(Game.Hud("levelClearPanel").activeSelf);
	}

	[Fact]
	public void PauseFreezesTheMissionUntilResume()
	{
		Game.Start(1);
		Game.Missile("Tank2");
		Game.Seconds(1);
		Game.Do("click OnEscapeState");
		// The label, the reload bar and the tank position are read after pausing and must not
		// change over five seconds.
		string time = Game.Label("time_Label");
		float reload = Game.Bar("missile_Sprite");
		Vector3 tank = Game.Enemy("Tank2").transform.position;
		Assert.True(Game.Hud("pausePanel").activeSelf);
		Assert.False(Game.Hud("uiMainPanel").activeSelf);
		Assert.Contains("ShowAd 2", ConsoliAds.Instance.calls);
		Game.Seconds(5);
		Assert.Equal(time, Game.Label("time_Label"));
		Assert.Equal(reload, Game.Bar("missile_Sprite"));
		Assert.Equal(tank, Game.Enemy("Tank2").transform.position);
		Game.Do("click OnEscapeResume");
		Assert.False(Game.Hud("pausePanel").activeSelf);
		Game.Seconds(1);
		Assert.NotEqual(time, Game.Label("time_Label"));
	}

	[Fact]
	public void ExitAsksFirstAndYesSavesMaxLevelAndQuits()
	{
		Game.Start(3);
		Game.Do("click OnExitGame");
		Assert.True(Game.Hud("exitPanel").activeSelf);
		// The exit question mutes the AudioListener; No must undo the pause.
		Assert.Equal(0.0f, AudioListener.volume);
		Game.Do("click OnNoExitGame");
		Assert.False(Game.Hud("exitPanel").activeSelf);
		Assert.False(GlobalInfo.MainGameInfo.pauseFlag);
		Assert.Equal(1.0f, Time.timeScale);
		Game.Do("click OnExitGame");
		Game.Do("click OnYesExitGame");
		// Yes saves the current mission, 3, as MaxLevel.
		Assert.Equal(3, PlayerPrefs.GetInt("MaxLevel"));
		Assert.True(Engine.hasQuit);
	}

	[Fact]
	public void ReplayAndMainMenuSaveMaxLevelWithoutLoweringItAndLoadTheirScene()
	{
		Game.Start(2);
		PlayerPrefs.SetInt("MaxLevel", 4);
		MonoBehaviour played = MissionScene.controller;
		Game.Do("click OnReplay");
		// MaxLevel only rises: Replay in mission 2 keeps a saved 4, while Main Menu, after it is
		// reset to 0, writes 2 and loads level 1.
		Assert.Equal(4, PlayerPrefs.GetInt("MaxLevel"));
		Assert.NotSame(played, MissionScene.controller);
		Assert.Equal(2, GlobalInfo.MainGameInfo.currentMission);
		PlayerPrefs.SetInt("MaxLevel", 0);
		Game.Do("click OnMainMenu");
		Assert.Equal(2, PlayerPrefs.GetInt("MaxLevel"));
		Assert.Equal(1, Application.loadedLevel);
	}

	[Theory]
	[InlineData(false, true)]
	[InlineData(true, false)]
	public void TheHelpOverlayHidesOnceTheTutorialIsDone(bool tutorialDone, bool shown)
	{
		Game.Start(0);
		// Start clears tutorialFlag, so the level is loaded again after the flag is set; Help must
		// show only while the tutorial is not done.
		GlobalInfo.MainGameInfo.tutorialFlag = tutorialDone;
		Application.LoadLevel(2);
		Assert.Equal(shown, Engine.objects.Single(o => o.name == "Help").activeSelf);
	}
}
