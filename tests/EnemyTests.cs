/*
 * Checks how enemy vehicles move, fire, react to hits and die in the mission scene. Each test
 * calls Game.Start for a mission, advances time in whole frames through Game, and then reads
 * positions, tags, clone counts and health.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
	[Fact]
	public void AnAggressiveTankStopsAtEachWaypointToFireThenFightsItsTarget()
	{
		Game.Start(1);
		GameObject tank = Game.Enemy("Tank2");
		// The first enemy missile marks the stop: the tank must sit near z 20 then and keep still
		// for the next sixty frames.
		Assert.True(Game.WaitUntil(() => Game.Tagged("EnemyMissile").Length > 0, 15));
		Vector3 stop = tank.transform.position;
		Assert.InRange(stop.z, 19.0f, 21.0f);
		Game.Seconds(1);
		Assert.Equal(stop, tank.transform.position);
		Assert.True(Game.WaitUntil(() => Game.Count("GroundExplosion") > 0, 30));
		// The ground explosion lands exactly on the first child of the allied-force HUD object,
		// and by then the tank has moved on to near z 60.
		Assert.Equal(Game.Hud("mission2_alliedforce").transform.Cast<Transform>().First().position, Engine.objects.First(o => o.name == "GroundExplosion(Clone)").transform.position);
		Assert.InRange(tank.transform.position.z, 59.0f, 61.0f);
	}

	[Fact]
	public void AFightingTankShellsAStandingTargetEveryThreeSecondsAfterItsLastListedTargetFalls()
	{
		Game.Start(5);
		BuildingBehaviour first = GameObject.Find("Building1").GetComponent<BuildingBehaviour>();
		// Building1 starts at 10 health, so two shells leave 8. With Building2 gone, 174 frames
		// still leave 8 and 186 frames leave 7, which puts the next shell between 2.9 and 3.1
		// seconds.
		Assert.True(Game.WaitUntil(() => Game.Count("GroundExplosion") == 2, 30));
		Assert.Equal(8.0f, first.health);
		Object.Destroy(GameObject.Find("Building2"));
		Game.Seconds(2.9f);
		Assert.Equal(8.0f, first.health);
		Game.Seconds(0.2f);
		Assert.Equal(7.0f, first.health);
	}

	[Fact]
	public void AnIdleTankFiresOnlyWhileInView()
	{
		Game.Start(2);
		// Six frames of full horizontal axis swing the view away from the tanks before the axis is
		// released.
		Game.Do("axis 100 0");
		Game.Seconds(0.1f);
		Game.Do("axis 0 0");
		Assert.False(Game.WaitUntil(() => Game.Tagged("EnemyMissile").Length > 0, 10));
		Game.Do("aim IdleTank3");
		Assert.True(Game.WaitUntil(() => Game.Tagged("EnemyMissile").Length > 0, 2));
	}

	[Fact]
	public void AnAggressiveTankOutOfViewStopsWithoutFiring()
	{
		Game.Start(1);
		GameObject tank = Game.Enemy("Tank2");
		Game.Do("axis 100 0");
		Game.Seconds(0.1f);
		Game.Do("axis 0 0");
		Assert.True(Game.WaitUntil(() => tank.transform.position.z > 19.0f, 15));
		Game.Seconds(2);
		Assert.True(tank.transform.position.z < 21.0f);
		Assert.Empty(Game.Tagged("EnemyMissile"));
	}

	[Fact]
	public void AHitJeepStartsTenSecondsLaterAndAMissionObjectIgnoresHits()
	{
		Game.Start(0);
		GameObject jeep = Game.Enemy("Jeep1");
		Vector3 parked = jeep.transform.position;
		// One press and release of fire counts as the hit; the jeep must then wait about ten
		// seconds before it moves.
		Game.Do("fire down");
		Game.Do("fire up");
		Game.Seconds(9.5f);
		Assert.Equal(parked, jeep.transform.position);
		Game.Seconds(1);
		Assert.NotEqual(parked, jeep.transform.position);

		Game.Start(2);
		GameObject convoy = Game.Enemy("Convoy3");
		parked = convoy.transform.position;
		Game.Do("fire down");
		Game.Do("fire up");
		Game.Seconds(12);
		Assert.Equal(parked, convoy.transform.position);
	}

	[Fact]
	public void TheIronCarDrivesItsRouteThenShellsItsTargetUntilItIsGone()
	{
		Game.Start(2);
		GameObject car = Game.Enemy("IronCar3");
		GameObject outpost = GameObject.Find("Outpost3");
		Game.Seconds(5);
		Assert.InRange(car.transform.position.z, -6.0f, -4.0f);
		// The Unity object truth test turns false once the outpost is destroyed.
		Assert.True(Game.WaitUntil(() => !outpost, 40));
		Assert.Equal(3, Game.Count("BuildingExplosion"));
		Vector3 parked = car.transform.position;
		Game.Seconds(10);
		Assert.Equal(3, Game.Count("ShotFlame"));
		Assert.Equal(parked, car.transform.position);
	}

	[Fact]
	public void TheJeepCarLoopsItsWaypoints()
	{
		Game.Start(2);
		GameObject car = Game.Enemy("JeepCar3");
		Transform[] waypoints = car.GetComponent<JeppCarBehaviour>().waypoints;
		int reached = 0;
		// The && lets reached grow only while the car is within 10 units of waypoint reached % 3,
		// so the hits go 0, 1, 2 and then 0 again, which proves the route loops.
		Game.WaitUntil(() => Vector3.Distance(car.transform.position, waypoints[reached % 3].position) < 10.0f && ++reached == 4, 200);
		Assert.Equal(4, reached);
	}

	[Theory]
	[InlineData(0, "Truck1", 10.0f, 30, "Explosion")]
	[InlineData(1, "Tank2", 100.0f, 50, "Wreck")]
	[InlineData(2, "IronCar3", 3.0f, 30, "Explosion")]
	[InlineData(2, "JeepCar3", 3.0f, 30, "Explosion")]
	[InlineData(5, "Building1", 10.0f, 0, null)]
	public void EachTakesDamageAndDiesOnlyBelowZeroWithItsPoints(int mission, string name, float health, int points, string remains)
	{
		Game.Start(mission);
		GameObject target = GameObject.Find(name);
		// Damage equal to the full health leaves the target alive; 0.01 more takes it below zero,
		// and it is gone only after the next frame. The null row counts Explosion clones and
		// expects none.
		target.SendMessage("Damage", health, SendMessageOptions.DontRequireReceiver);
		Program.Frames(1);
		Assert.True(target);
		target.SendMessage("Damage", 0.01f, SendMessageOptions.DontRequireReceiver);
		Assert.True(target);
		Program.Frames(1);
		Assert.False(target);
		Assert.Equal(points, GlobalInfo.MainGameInfo.point);
		Assert.Equal(remains == null ? 0 : 1, Game.Count(remains ?? "Explosion"));
	}
}
