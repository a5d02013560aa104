using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Both cars run in the example's scene, fed lines as the example reads them.
public class CarTests
{
	// The labels that draw prints, a line each.
	static string[] Screen(Action draw)
	{
		var screen = new StringWriter();
		var standardOutput = Console.Out;
		Console.SetOut(screen);
		try
		{
			draw();
		}
		finally
		{
			Console.SetOut(standardOutput);
		}
		// Each label ends with a newline, so the split leaves one empty string last; [..^1] drops
		// only that one and keeps empty labels.
		return screen.ToString().Split(Environment.NewLine)[..^1];
	}

	/// <summary>
	/// The lane's own Transform comes first, then its 30 waypoints in the order Lane made them, so
	/// Skip(1) leaves index k for waypoint k.
	/// </summary>
	static Component[] InnerLane() => GameObject.Find("WaypointsInner").GetComponentsInChildren(typeof(Transform)).Skip(1).ToArray();

	[Fact]
	public void Car1DrivesFromWaypointToWaypointWithTheMarkersHidden()
	{
		var scene = new Scene();
		scene.Run("1, Mouse ScrollWheel=-0.5");
		scene.Run("400");

		Assert.InRange(scene.car1.NextWaypoint(), 1004, 1009);
		// The inner lane's first side runs along x = 3, from z = 3 to z = 37.
		Assert.Equal(3, scene.car1.transform.position.x, 2);
		Assert.All(InnerLane(), waypoint => Assert.False(waypoint.active));
	}

	[Fact]
	public void Car1ScrollThrottleIsHeldBetweenItsBounds()
	{
		var scene = new Scene();
		// Expected HUD speeds: -1 gives the upper bound 14, then 0.3 gives 8, and 1 gives the
		// lower bound 0.
		scene.Run("1, Mouse ScrollWheel=-1");
		Assert.Contains("Speed = 14", Screen(scene.car1.OnGUI));
		scene.Run("1, Mouse ScrollWheel=0.3");
		Assert.Contains("Speed = 8", Screen(scene.car1.OnGUI));
		scene.Run("1, Mouse ScrollWheel=1");
		Assert.Contains("Speed = 0", Screen(scene.car1.OnGUI));
	}

	[Fact]
	public void Car1ChangesLaneOncePressAtAChangeWaypointOnly()
	{
		var scene = new Scene();
		scene.Run("1, Fire1");
		Assert.Equal(1002, scene.car1.NextWaypoint());
		// Run holds the same inputs on every step of a line, so Fire1 stays held through these
		// five steps with no release between them.
		scene.Run("5, Fire1");
		Assert.Equal(2, scene.car1.NextWaypoint());
		scene.Run("1");
		scene.Run("1, Fire1");
		Assert.Equal(1002, scene.car1.NextWaypoint());
	}

	[Fact]
	public void Car1CountsALapAtItsStartWaypoint()
	{
		var scene = new Scene();
		// Scene sets car 1 on the inner lane's first waypoint, and the one before it is expected
		// to be 1029.
		Assert.Equal(1029, scene.car1.PreviousWaypoint());
		scene.Run("1, Mouse ScrollWheel=-0.5");
		Assert.Contains("Car 1 - Lap Counter: 0", Screen(scene.car1.OnGUI));
		scene.Run("2600");
		Assert.Contains("Car 1 - Lap Counter: 1", Screen(scene.car1.OnGUI));

		// Changing lane at 1001 just after 1000 counts no second lap, and changing lane as soon as
		// outer waypoint 1 comes round still counts that lap.
		scene = new Scene();
		scene.Run("2");
		scene.Run("1, Fire1");
		Assert.Contains("Car 1 - Lap Counter: 0", Screen(scene.car1.OnGUI));
		scene.Run("1, Mouse ScrollWheel=-0.5");
		scene.Run("2750");
		scene.Run("100, Fire1");
		Assert.Equal(1002, scene.car1.NextWaypoint());
		Assert.Contains("Car 1 - Lap Counter: 1", Screen(scene.car1.OnGUI));
	}

	[Fact]
	public void Car1CrashesInACornerAtFullThrottleAndIsPutBackOnTheWaypointItMissed()
	{
		var scene = new Scene();
		scene.Run("1, Mouse ScrollWheel=-1");
		scene.Run("600");
		// 600 steps at full throttle, 12 seconds, end with the car crashed and the HUD exactly
		// these three lines.
		Assert.Equal(new[] { "Speed = 0", "isCrashed = True", "Car 1 - Lap Counter: 0" }, Screen(scene.car1.OnGUI));
		Assert.Equal(1012, scene.car1.NextWaypoint());

		scene.Run("150");
		Assert.Contains("isCrashed = False", Screen(scene.car1.OnGUI));
		// InnerLane()[10] is the first waypoint of the second side, the corner (3, 0, 37), and the
		// car must stand exactly there.
		Assert.Equal(0, Vector3.Distance(InnerLane()[10].transform.position, scene.car1.transform.position));

		scene.Run("1, Mouse ScrollWheel=-0.5");
		scene.Run("200");
		Assert.InRange(scene.car1.NextWaypoint(), 1013, 1019);
	}

	[Fact]
	public void CarWithoutARigidbodyAsksForOne()
	{
		new Scene();
		var car = new GameObject("Car without a Rigidbody").AddComponent<Player>();
		// This GameObject has no Rigidbody, so its rigidbody property is null, and Start must
		// print this one line and nothing else.
		Assert.Equal(new[] { "Please assign a rigidbody to the player object" }, Screen(car.Start));
	}

	[Fact]
	public void Car2CountsALapOnEitherLane()
	{
		var scene = new Scene();
		scene.Run("3000");
		Assert.Contains("Car 2 - Lap Counter: 1", Screen(scene.car2.OnGUI));

		// Round the inner lane from 1001 back to 1001, then over to outer waypoint 1.
		scene = new Scene();
		scene.Run("1, Fire6");
		Assert.Contains("Car 2 - Lap Counter: 0", Screen(scene.car2.OnGUI));
		scene.Run("2160");
		Assert.Contains("currentWaypoint = 1001", Screen(scene.car2.OnGUI));
		Assert.Contains("Car 2 - Lap Counter: 1", Screen(scene.car2.OnGUI));
		scene.Run("1, Fire6");
		Assert.Contains("currentWaypoint = 1", Screen(scene.car2.OnGUI));
		Assert.Contains("Car 2 - Lap Counter: 1", Screen(scene.car2.OnGUI));
	}

	[Fact]
	public void Car2SpeedFollowsTheHorizontalAxisOnItsHud()
	{
		var scene = new Scene();
		scene.Run("1, Horizontal=-1");
		Assert.Contains("Speed = 14", Screen(scene.car2.OnGUI));
		scene.Run("1, Horizontal=0");
		Assert.Contains("Speed = 11", Screen(scene.car2.OnGUI));
		scene.Run("1, Horizontal=0.6");
		Assert.Equal(new[] { "Speed = 3", "isBroken = False", "Input.GetAxis(\"Horizontal\") = 0.6", "NextWaypoint = 2", "currentWaypoint = 1", "PreviousWaypoint = 0", "", "Car 2 - Lap Counter: 0" }, Screen(scene.car2.OnGUI));
	}

	[Fact]
	public void Car2ChangesLaneOnFire6()
	{
		var scene = new Scene();
		scene.Run("1, Fire6");
		Assert.Equal(1002, scene.car2.NextWaypoint());
		scene.Run("5, Fire6");
		// Unlike car 1 with Fire1, car 2 holding Fire6 for five more steps keeps the changed lane.
		Assert.Equal(1002, scene.car2.NextWaypoint());
	}
}
