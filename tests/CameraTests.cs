/*
 * Runs a MouseOrbit as the engine does and checks its orbit limits, zoom bounds, target following
 * and F1 key. Each frame calls Input.SetFrame before LateUpdate, since LateUpdate reads the input
 * statics that SetFrame replaces.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine's input, time and scene are shared by every script, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CameraTests
{
	// As the engine runs a camera: Start, then LateUpdate each frame with that frame's input.
	static MouseOrbit Camera(Transform target)
	{
		var camera = new GameObject("Camera").AddComponent<MouseOrbit>();
		camera.target = target;
		camera.Start();
		return camera;
	}

	static void Frame(MouseOrbit camera, Dictionary<string, float> axes, params string[] held)
	{
		Input.SetFrame(axes, held);
		camera.LateUpdate();
	}

	static Transform Target()
	{
		var target = new GameObject("Target").transform;
		target.position = new Vector3(3, 0, 4);
		return target;
	}

	[Fact]
	public void MouseOrbitsTheTargetWithinTheVerticalLimitsAndStaysBehindIt()
	{
		var target = Target();
		var camera = Camera(target);

		Frame(camera, new Dictionary<string, float> { ["Mouse X"] = 1, ["Mouse Y"] = -50 });
		// Angles read back in [0, 360): Mouse X=1 should turn y to 5, and Mouse Y=-50 should stop
		// x at the upper limit 80.
		Assert.Equal(5, camera.transform.eulerAngles.y, 3);
		Assert.Equal(80, camera.transform.eulerAngles.x, 3);

		Frame(camera, new Dictionary<string, float> { ["Mouse Y"] = 100 });
		// The lower limit -20 reads back as (-20 + 360) % 360 = 340.
		Assert.Equal(340, camera.transform.eulerAngles.x, 3);

		target.position = new Vector3(-7, 2, 1);
		Frame(camera, new Dictionary<string, float>());
		// Once the target moves, the point distance ahead of the camera must be the target, so
		// LateUpdate is expected to re-aim and re-place the camera.
		var lookedAt = camera.transform.position + camera.transform.rotation * Vector3.forward * camera.distance;
		Assert.Equal(0, Vector3.Distance(lookedAt, target.position), 3);

		var unaimed = Camera(null);
		Frame(unaimed, new Dictionary<string, float> { ["Mouse X"] = 1 });
		Assert.Equal(0, unaimed.transform.eulerAngles.y, 3);
	}

	[Fact]
	public void ClampAngleBringsBackOneTurnBeforeClamping()
	{
		// -370 + 360 = -10 and 380 - 360 = 20, both already inside [-20, 80].
		Assert.Equal(-10, MouseOrbit.ClampAngle(-370, -20, 80));
		Assert.Equal(20, MouseOrbit.ClampAngle(380, -20, 80));
	}

	[Fact]
	public void KeypadZoomsBetweenTheBounds()
	{
		var target = Target();
		var camera = Camera(target);

		for (int frame = 0; frame < 30; frame++)
			Frame(camera, new Dictionary<string, float>(), "[+]");
		Assert.Equal(camera.MinDistance, camera.distance);

		for (int frame = 0; frame < 200; frame++)
			Frame(camera, new Dictionary<string, float>(), "[-]");
		Frame(camera, new Dictionary<string, float>());
		Assert.Equal(camera.MaxDistance, Vector3.Distance(camera.transform.position, target.position), 3);
	}

	[Fact]
	public void F1MovesTheTargetToWorldXTen()
	{
		var target = Target();
		Frame(Camera(target), new Dictionary<string, float>(), "F1");
		// KeyCode.F1 reads as the held name "F1"; only x is expected to change.
		Assert.Equal(10, target.position.x);
		Assert.Equal(4, target.position.z);
	}
}
