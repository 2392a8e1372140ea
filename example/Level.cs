// The host's part, which Unity's scene files and physics engine do in the game: it builds the
// level GooBallLevel01 in code, rolls the ball, sends the trigger messages and plays the level.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using UnityEngine;

public static class Level
{
	static string shownTexts;

	public static GameObject MakeCamera()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<Gui>();
		camera.AddComponent<CameraFollowScript>().camDistance = 10;
		return camera;
	}

	/// <summary>A ball of radius 0.5: a small closed mesh, an octahedron, with its normals.</summary>
	public static GameObject MakeBall(Vector3 position)
	{
		GameObject ball = new GameObject("Goo Ball");
		ball.tag = "Player";
		ball.transform.position = position;
		Vector3[] directions = { Vector3.right, -Vector3.right, Vector3.up, Vector3.down, Vector3.forward, Vector3.back };
		Mesh mesh = new Mesh();
		mesh.vertices = Array.ConvertAll(directions, d => d * 0.5f);
		mesh.normals = directions;
		mesh.triangles = new[] { 0, 2, 4, 1, 4, 2, 0, 4, 3, 0, 5, 2, 1, 3, 4, 1, 2, 5, 0, 3, 5, 1, 5, 3 };
		ball.AddComponent<MeshFilter>().mesh = mesh;
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<SphereCollider>();
		ball.AddComponent<GooMotion>().torqueMultiplier = 50;
		return ball;
	}

	public static GameObject MakeTrigger(string name, Vector3 position)
	{
		GameObject trigger = new GameObject(name);
		trigger.transform.position = position;
		trigger.AddComponent<BoxCollider>().isTrigger = true;
		return trigger;
	}

	/// <summary>The argument, when given, is the score server's address, such as
	/// http://127.0.0.1:8123: the game's web requests go to it as their proxy.</summary>
	public static void Main(string[] args)
	{
		if (args.Length > 0)
		{
			HttpClient.DefaultProxy = new WebProxy(args[0]);
		}
		Host.Reset("GooBallLevel01");
		MakeCamera().AddComponent<VersionCheck>().expectedVersion = 1;
		GameObject ball = MakeBall(Vector3.zero);
		GameObject goo = MakeTrigger("Goo", new Vector3(3, 0, 0));
		goo.AddComponent<GooCollectTrigger>();
		GameObject door = MakeTrigger("Door", new Vector3(8, 0, 0));
		door.AddComponent<DoorScript>().gooRequired = 1;
		GameObject portal = MakeTrigger("Portal", new Vector3(15, 0, 0));
		PortalTrigger portalTrigger = portal.AddComponent<PortalTrigger>();
		portalTrigger.targetLevel = "World01";
		portalTrigger.availableInDemo = true;

		// Hold the Right axis until the portal pauses the game.
		Host.axes["Horizontal"] = 1;
		HashSet<GameObject> entered = new HashSet<GameObject>();
		while (Time.timeScale > 0 && Time.time < 5)
		{
			// Rolling without slipping: the spin about back carries the ball toward +x.
			Rigidbody body = ball.rigidbody;
			body.velocity = new Vector3(-body.angularVelocity.z * 0.5f, 0, 0);
			body.position += body.velocity * Time.deltaTime;
			foreach (GameObject trigger in new[] { goo, door, portal })
			{
				if (Mathf.Abs(trigger.transform.position.x - body.position.x) < 1 && entered.Add(trigger))
				{
					trigger.SendMessage("OnTriggerEnter", ball.collider);
				}
			}
			Play();
		}
		Host.axes.Clear();
		Console.WriteLine("The door is " + (door == null ? "open" : "shut"));

		// Submit a name and time, wait for the reloaded best times, then press Space.
		Host.Type(0, "Goo Player");
		Host.Press("Submit");
		for (int i = 0; i < 200 && !Host.gui.Contains("Goo Player\n"); i++)
		{
			Play();
		}
		Host.keys.Add(KeyCode.Space);
		Play();
		Console.WriteLine("Saved: GooBallLevel01-goo = " + PlayerPrefs.GetInt("GooBallLevel01-goo") + ", GooBallLevel01-time = " + PlayerPrefs.GetInt("GooBallLevel01-time") + ", player_name = " + PlayerPrefs.GetString("player_name"));
		Console.WriteLine("Loaded level: " + Application.loadedLevelName);
	}

	/// <summary>Runs a frame, in about real time, and prints the GUI's texts when they change.</summary>
	static void Play()
	{
		Thread.Sleep(10);
		Host.Frame();
		string texts = string.Join(" | ", Host.gui).Replace("\n", " / ");
		if (texts != shownTexts)
		{
			Console.WriteLine(shownTexts = texts);
		}
	}
}
