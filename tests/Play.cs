using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds the camera and the ball as the example does, and plays frames.</summary>
static class Play
{
	public static GameObject camera;
	public static GameObject ball;
	public static Gui gui => camera.GetComponent<Gui>();
	static readonly int closedPort = ClosedPort();

	/// <summary>Web requests go to a closed port on this machine unless a test names a server.</summary>
	public static void Start(string level = "GooBallLevel01")
	{
		UseServer(closedPort);
		Host.Reset(level);
		camera = Level.MakeCamera();
		ball = Level.MakeBall(Vector3.zero);
	}

	public static void UseServer(int port)
	{
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
	}

	static int ClosedPort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	public static void Frames(int count = 1)
	{
		for (int i = 0; i < count; i++)
		{
			Host.Frame();
		}
	}

	/// <summary>Plays frames in about real time until done, for at most five seconds.</summary>
	public static bool Until(Func<bool> done)
	{
		for (int i = 0; i < 500 && !done(); i++)
		{
			Thread.Sleep(10);
			Host.Frame();
		}
		return done();
	}

	public static void Enter(GameObject trigger, GameObject other = null)
	{
		trigger.SendMessage("OnTriggerEnter", (other ?? ball).collider);
	}

	public static void Exit(GameObject trigger)
	{
		trigger.SendMessage("OnTriggerExit", ball.collider);
	}

	public static Collision Touch(GameObject other, Vector3 normal = default)
	{
		return new Collision { contacts = new[] { new ContactPoint { otherCollider = other.collider, normal = normal } } };
	}

	public static void Near(Vector3 expected, Vector3 actual)
	{
		Xunit.Assert.True(Vector3.Distance(expected, actual) < 1e-3f, $"expected {expected}, got {actual}");
	}
}
