// The engine's part for the three scripts: lays out the scene in code, runs the frames with the input read
// from standard input, and prints the cars' GUI and where things stand.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Scene
{
	public readonly Player car1;
	public readonly Player2 car2;
	public readonly MouseOrbit camera;

	public Scene()
	{
		GameObject.ClearScene();
		Time.deltaTime = 0.02f;
		Lane("WaypointsOuter", 0);
		var innerStart = Lane("WaypointsInner", 3);

		var car1Object = new GameObject("Car 1");
		car1 = car1Object.AddComponent<Player>();
		car1Object.AddComponent<Rigidbody>().drag = car1.normalDrag;
		car1Object.transform.position = innerStart;

		var car2Object = new GameObject("Car 2");
		car2 = car2Object.AddComponent<Player2>();
		car2Object.AddComponent<Rigidbody>().drag = car2.normalDrag;

		camera = new GameObject("Camera").AddComponent<MouseOrbit>();
		camera.target = car1Object.transform;

		car1.Start();
		car2.Start();
		camera.Start();
	}

	// Thirty waypoints round a 20 by 40 rectangle drawn inset from its sides, ten a long side and five a
	// short one, so waypoint k of one lane stands beside waypoint k of the other and the corners turn 90
	// degrees. Returns where the first waypoint stands.
	static Vector3 Lane(string name, float inset)
	{
		var lane = new GameObject(name);
		Vector3[] corners = { new Vector3(inset, 0, inset), new Vector3(inset, 0, 40 - inset), new Vector3(20 - inset, 0, 40 - inset), new Vector3(20 - inset, 0, inset) };
		int[] waypointsOnSide = { 10, 5, 10, 5 };
		for (int side = 0; side < 4; side++)
			for (int k = 0; k < waypointsOnSide[side]; k++)
			{
				var waypoint = new GameObject(name + " waypoint");
				waypoint.transform.position = corners[side] + (corners[(side + 1) % 4] - corners[side]) * ((float)k / waypointsOnSide[side]);
				waypoint.transform.parent = lane.transform;
			}
		return corners[0];
	}

	public void Step(Dictionary<string, float> axes, ICollection<string> held)
	{
		Input.SetFrame(axes, held);
		car1.FixedUpdate();
		car2.FixedUpdate();
		Physics.Simulate(Time.deltaTime);
		camera.LateUpdate();
	}

	// "STEPS, INPUT, INPUT...": an INPUT is "Axis Name=value" or a held button or key.
	public void Run(string line)
	{
		var parts = line.Split(',').Select(part => part.Trim()).ToArray();
		var axes = parts.Skip(1).Where(part => part.Contains('=')).ToDictionary(part => part.Split('=')[0].Trim(), part => float.Parse(part.Split('=')[1]));
		var held = parts.Skip(1).Where(part => !part.Contains('=')).ToList();
		for (int step = int.Parse(parts[0]); step > 0; step--)
			Step(axes, held);
		car1.OnGUI();
		car2.OnGUI();
		Console.WriteLine("Car 1 at " + car1.transform.position + ", car 2 at " + car2.transform.position + ", camera at " + camera.transform.position);
	}

	public static void Main()
	{
		var scene = new Scene();
		string line;
		while ((line = Console.ReadLine()) != null)
			if (line.Trim() != "")
				scene.Run(line);
	}
}
