/*
 * Checks the player's weapons and camera through Game commands: moving and zooming the view,
 * cannon heat, missiles and their stock, interceptors against enemy missiles, damage to the player
 * and alerting enemies. Many theories run with the Android flag both off and on, and some expected
 * numbers differ between the two.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponTests
{
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TheAxesMoveTheRigWhichGlidesOnAndStaysInsideThePlayArea(bool android)
	{
		Game.Start(0, android);
		Transform rig = MissionScene.cameraHandler.transform;
		float x = rig.position.x;
		// Half a second of full x axis moves the rig 140 to 151 units, and after release it glides
		// another 30 to 60 in 0.2 seconds; a large diagonal push then leaves it exactly at (-740,
		// 150, 650).
		Game.Do("axis 1 0");
		Game.Seconds(0.5f);
		Assert.InRange(rig.position.x - x, 140.0f, 151.0f);
		Game.Do("axis 0 0");
		x = rig.position.x;
		Game.Seconds(0.2f);
		Assert.InRange(rig.position.x - x, 30.0f, 60.0f);
		Game.Do("axis -100 100");
		Game.Seconds(0.2f);
		Assert.Equal(new Vector3(-740.0f, 150.0f, 650.0f), rig.position);
	}

	[Fact]
	public void ZoomAndWeaponSetTheFieldOfView()
	{
		Game.Start(1);
		// Each step waits a second and expects the field of view within 0.1: 35 at start, 15
		// zoomed, 20 zoomed with the missile, 40 with the missile unzoomed, and still 40 with the
		// Patriot.
		foreach ((string click, float fieldOfView) in new[] { ("", 35.0f), ("OnZoomReleased", 15.0f), ("OnMissileButReleased", 20.0f), ("OnZoomReleased", 40.0f), ("OnPatriotButReleased", 40.0f) })
		{
			if (click != "")
			{
				Game.Do("click " + click);
			}
			Game.Seconds(1);
			Assert.InRange(Camera.main.fieldOfView, fieldOfView - 0.1f, fieldOfView + 0.1f);
		}
	}

	[Fact]
	public void ButtonsSwitchZoomNightVisionAndWeaponAndShowTheirState()
	{
		Game.Start(1);
		Game.Do("click OnZoomReleased");
		Game.Do("click OnCamChangeReleased");
		Game.Do("click OnMissileButReleased");
		// After zoom, night vision and missile, those three buttons show Pressed and the rifle
		// Normal, the reverse of the final check below.
		Assert.True(GlobalInfo.MainGameInfo.camMode);
		Assert.True(Camera.main.GetComponent<GlowEffect>().enabled);
		Assert.Equal(new[] { UIButtonColor.State.Pressed, UIButtonColor.State.Pressed, UIButtonColor.State.Pressed, UIButtonColor.State.Normal },
			new[] { "zoom_But", "camChangeBut", "missile_But", "rifle_But" }.Select(Game.Button));
		Assert.True(Game.Hud("missile_Normal_Lock").activeSelf);
		Assert.False(Game.Hud("cannon_Lock").activeSelf);
		Game.Do("click OnPatriotButReleased");
		Assert.Equal(GlobalInfo.WeaponMode.Patriot, GlobalInfo.MainGameInfo.currentWeapon);
		Assert.False(Game.Hud("missile_Normal_Lock").activeSelf);
		Game.Do("click OnRifleButReleased");
		Game.Do("click OnCamChangeReleased");
		Game.Do("click OnZoomReleased");
		Assert.True(Game.Hud("cannon_Lock").activeSelf);
		Assert.False(Camera.main.GetComponent<GlowEffect>().enabled);
		Assert.Equal(new[] { UIButtonColor.State.Normal, UIButtonColor.State.Normal, UIButtonColor.State.Normal, UIButtonColor.State.Pressed },
			new[] { "zoom_But", "camChangeBut", "missile_But", "rifle_But" }.Select(Game.Button));
	}

	[Fact]
	public void WhilePausedTheButtonsAndTheCannonDoNothing()
	{
		Game.Start(1);
		Game.Do("click OnEscapeState");
		Game.Do("click OnZoomReleased");
		Game.Do("click OnMissileButReleased");
		Game.Do("fire down");
		Game.Seconds(1);
		Game.Do("fire up");
		// While paused, the zoom and weapon clicks and a full second of firing must leave no
		// camera mode, the rifle still chosen, no heat and no sparks.
		Assert.False(GlobalInfo.MainGameInfo.camMode);
		Assert.Equal(GlobalInfo.WeaponMode.Rifle, GlobalInfo.MainGameInfo.currentWeapon);
		Assert.Equal(0.0f, Game.Bar("cannon_Sprite"));
		Assert.Equal(0, Game.Count("Spark"));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ABurstDestroysTheSoldierUnderTheCrosshairAndPlacesSparks(bool android)
	{
		Game.Start(0, android);
		Game.Burst("Truck1", 0.5f);
		Assert.False(Game.Enemy("Truck1"));
		Assert.Equal("30", Game.Label("point"));
		Assert.True(Game.Count("Spark") > 0);
		Assert.True(Game.Count("Crater") > 0);
	}

	[Theory]
	[InlineData(false, 5.0f)]
	[InlineData(true, 0.3f)]
	public void FiringPastTheHeatLimitOverheatsUntilItCoolsDown(bool android, float limit)
	{
		Game.Start(1, android);
		Game.Do("fire down");
		// Fire stays held throughout. With Android's 0.3-second limit, 0.15 s gives about half
		// heat, 0.33 s overheats, 0.48 s is still overheated but cooling, and 0.66 s has cooled to
		// 0; the desktop row scales the same steps to 5 seconds.
		Game.Seconds(limit * 0.5f);
		Assert.InRange(Game.Bar("cannon_Sprite"), 0.4f, 0.6f);
		Game.Seconds(limit * 0.6f);
		Assert.True(Game.Hud("overHeat").activeSelf);
		Assert.False(Game.Hud("fire_Anim").activeSelf);
		Game.Seconds(limit * 0.5f);
		Assert.True(Game.Hud("overHeat").activeSelf);
		Assert.InRange(Game.Bar("cannon_Sprite"), 0.01f, 0.99f);
		Game.Seconds(limit * 0.6f);
		Assert.False(Game.Hud("overHeat").activeSelf);
		Assert.Equal(0.0f, Game.Bar("cannon_Sprite"));
		Game.Do("fire up");
	}

	[Theory]
	[InlineData(false, false, 1.0f)]
	[InlineData(false, true, 1.0f)]
	[InlineData(true, true, 0.05f)]
	public void AShortBurstLeavesNoHeat(bool android, bool overTheSky, float seconds)
	{
		Game.Start(1, android);
		if (overTheSky)
		{
			// Tilting the camera 45 degrees upward aims the shots at the sky, which must heat the
			// cannon all the same.
			Camera.main.transform.localRotation = Quaternion.LookRotation(new Vector3(0.0f, 1.0f, 1.0f));
		}
		Game.Do("fire down");
		Game.Seconds(seconds);
		// One second of the 5-second desktop limit, or 0.05 of Android's 0.3, must give heat
		// between 0.15 and 0.25; releasing fire clears it at once.
		Assert.InRange(Game.Bar("cannon_Sprite"), 0.15f, 0.25f);
		Game.Do("fire up");
		Assert.Equal(0.0f, Game.Bar("cannon_Sprite"));
		Assert.False(Game.Hud("fire_Anim").activeSelf);
	}

	[Fact]
	public void AMissileSpendsOneOfTheStockFliesToTheCrosshairAndTheSecondHitKillsATank()
	{
		Game.Start(1);
		GameObject tank = Game.Enemy("Tank2");
		Game.Missile("Tank2");
		Game.Seconds(0.1f);
		// One missile takes the stock from 12 to 11 and must burst within 20 units of the tank,
		// which survives; after fourteen seconds the second one destroys it.
		Assert.Equal("11 / 12", Game.Label("missileCount"));
		Assert.True(Game.WaitUntil(() => Game.Count("MissileExplosion") == 1, 3));
		Assert.True(Vector3.Distance(Engine.objects.First(o => o.name == "MissileExplosion(Clone)").transform.position, tank.transform.position) < 20.0f);
		Assert.True(tank);
		Game.Seconds(14);
		Game.Missile("Tank2");
		Game.Seconds(3);
		Assert.False(tank);
		Assert.Equal("50", Game.Label("point"));
		Assert.Equal(1, Game.Count("Wreck"));
	}

	[Fact]
	public void AMissileBlastSparesWhatLiesOutsideItsRadius()
	{
		Game.Start(2);
		Game.Missile("IronCar3");
		Assert.True(Game.WaitUntil(() => !Game.Enemy("IronCar3"), 3));
		Assert.True(GameObject.Find("Outpost3"));
		Assert.True(Game.Enemy("Convoy3"));
	}

	[Theory]
	[InlineData(false, 2, "IdleTank3", 10, 14.1f)]
	[InlineData(true, 2, "IdleTank3", 10, 17.1f)]
	[InlineData(true, 5, "Tank6", 30, 5.1f)]
	public void AfterTheLastMissileOfTheStockTheReloadNeverEnds(bool android, int mission, string tank, int stock, float reload)
	{
		Game.Start(mission, android);
		for (int i = 0; i < stock; i++)
		{
			// The first two missiles go at the tank and the rest at the ground, each followed by
			// the row's reload time.
			Game.Missile(i < 2 ? tank : "Ground");
			Game.Seconds(reload);
		}
		Assert.Equal("0 / " + stock, Game.Label("missileCount"));
		Assert.Equal(0.0f, Game.Bar("missile_Sprite"));
		// With the stock empty, another launch puts no missile in the air and the reload bar stays
		// at 0.
		Game.Missile("Ground");
		Game.Seconds(1);
		Assert.Empty(Game.Tagged("Missile"));
		Assert.Equal(0.0f, Game.Bar("missile_Sprite"));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ATapInTheMiddleLaunchesAnInterceptorThatDestroysTheEnemyMissileAndReloads(bool android)
	{
		Game.Start(2, android);
		Assert.True(Game.WaitUntil(() => Game.Tagged("EnemyMissile").Length > 0, 10));
		GameObject enemyMissile = Game.Tagged("EnemyMissile")[0];
		// A tap at the middle of the screen launches one interceptor, and a second tap while it
		// flies adds none; within 1.5 seconds the enemy missile is gone and the armour is still
		// full.
		Game.Do("tap 640 360");
		Assert.Single(Game.Tagged("Missile"));
		Game.Do("tap 640 360");
		Assert.True(enemyMissile);
		Assert.Single(Game.Tagged("Missile"));
		Game.Seconds(1.5f);
		Assert.False(enemyMissile);
		Assert.Equal(1, Game.Count("PatriotExplosion"));
		Assert.Equal(1.0f, Game.Bar("armor"));
	}

	[Theory]
	[InlineData(2, "tap 100 360")]
	[InlineData(0, "tap 640 360")]
	public void ATapAtTheEdgeOrWithNoEnemyMissileLaunchesNothing(int mission, string tap)
	{
		Game.Start(mission);
		// Mission 2 sends an enemy missile within ten seconds and mission 0 does not; in either
		// case the tap must launch nothing.
		Assert.Equal(mission == 2, Game.WaitUntil(() => Game.Tagged("EnemyMissile").Length > 0, 10));
		Game.Do(tap);
		Assert.Empty(Game.Tagged("Missile"));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AnEnemyMissileThatReachesTheCameraCosts20HealthBreaksTheWindowAndShakes(bool android)
	{
		Game.Start(2, android);
		Assert.True(Game.WaitUntil(() => Game.Bar("armor") < 1.0f, 15));
		// The armour bar is a fraction of 300, so a 20-point hit leaves 280 / 300, checked to
		// three decimal places.
		Assert.Equal(280.0f / 300.0f, Game.Bar("armor"), 3);
		Assert.True(Game.Hud("brokenWindow").activeSelf);
		Assert.True(Game.Hud("tvAnim").activeSelf);
		// The TV animation ends within 0.3 seconds, and the camera's local position is then off
		// zero, which shows the shake.
		Assert.True(Game.WaitUntil(() => !Game.Hud("tvAnim").activeSelf, 0.3f));
		Game.Seconds(0.05f);
		Assert.NotEqual(Vector3.zero, Camera.main.transform.localPosition);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void OnlyTheFirstShotAlertsTheMissionsEnemies(bool android)
	{
		Game.Start(1, android);
		GameObject waiting = Game.Enemy("WaitingTank2");
		Vector3 start = waiting.transform.position;
		Game.Seconds(1);
		Assert.Equal(start, waiting.transform.position);
		Game.Do("fire down");
		Game.Do("fire up");
		Assert.Equal(GlobalInfo.AIType.Aggresive, waiting.GetComponent<TankBehaviour>().currentType);
		Game.Seconds(3);
		Assert.True(Vector3.Distance(start, waiting.transform.position) > 5.0f);
		// Once the tank is back to Waiting after the first alert, a second shot must leave it
		// Waiting.
		Assert.True(Game.WaitUntil(() => waiting.GetComponent<TankBehaviour>().currentType == GlobalInfo.AIType.Waiting, 5));
		Game.Do("fire down");
		Game.Do("fire up");
		Assert.Equal(GlobalInfo.AIType.Waiting, waiting.GetComponent<TankBehaviour>().currentType);
	}
}
