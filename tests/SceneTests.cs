/*
 * Checks what the mission scene draws and shows after Game.Start: waypoint gizmos, the camera
 * image effect and the indicator for an enemy beside the view.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneTests
{
	[Fact]
	public void TheWaypointEditorDrawsASphereAtEachWaypoint()
	{
		Game.Start(0);
		Game.Do("gizmos");
		// Waypoints are the children of each TankWaypointEditor object; the drawn list must hold
		// exactly one sphere line per waypoint, in that order.
		Transform[] waypoints = Engine.objects.Where(o => o.GetComponent<TankWaypointEditor>() != null).SelectMany(o => o.transform.Cast<Transform>()).ToArray();
		Assert.Equal(waypoints.Select(w => "sphere " + w.position + " radius 1"), Engine.drawn);
	}

	[Fact]
	public void TheCameraImageGoesThroughTheUltraRedMaterial()
	{
		Game.Start(0);
		Assert.Contains("blit source to destination through UltraRed", Engine.drawn);
	}

	[Fact]
	public void AnEnemyBesideTheViewSwitchesOnItsIndicator()
	{
		Game.Start(0);
		Game.Seconds(0.5f);
		Assert.False(Game.Hud("leftSprite").activeSelf);
		Game.Do("axis 100 0");
		Game.Seconds(0.1f);
		Game.Do("axis 0 0");
		Assert.True(Game.Hud("leftSprite").activeSelf);
		Assert.False(Game.Hud("rightSprite").activeSelf);
	}
}
