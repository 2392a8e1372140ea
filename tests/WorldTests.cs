/*
 * Tests four world behaviours: laying path blocks from a trigger, pulling fast rigidbodies back
 * from colliders they jumped past, moving water meshes with waves and switching wave groups, and
 * pushing mesh vertices out of colliders. Each test calls Play.Start first, builds its objects in
 * code, advances time with Play.Frames, and stands in for the player with Play.Enter and
 * Play.Exit.
 */
using UnityEngine;
using Xunit;

/// <summary>Path blocks, no tunnelling, waves and mesh deforming.</summary>
public class WorldTests
{
	[Fact]
	public void Path_LaysSnappedBlocksUnderThePlayerWhileBlocksRemain()
	{
		Play.Start();
		GameObject block = Host.Prefab("Block");
		block.tag = "Block";
		block.AddComponent<BoxCollider>().size = Vector3.one * 0.2f;
		GameObject count = new GameObject("Count");
		TextMesh text = count.AddComponent<TextMesh>();
		count.AddComponent<FollowObject>().offsetFromCamPosition = Vector3.up;
		PathMaker maker = Level.MakeTrigger("Path", Vector3.zero).AddComponent<PathMaker>();
		maker.maxPathBlocks = 3;
		maker.object3dText = count;
		maker.prefabToCreate = block;
		Play.Frames();
		// The ball sits 0.25 above the expected block height of 4.8, and x -0.07 is expected to
		// give a block at x 0.
		Play.ball.transform.position = new Vector3(-0.07f, 5.05f, 0);
		Play.ball.rigidbody.velocity = Vector3.right;
		Play.Enter(maker.gameObject);
		Play.Frames();
		// One of the three allowed blocks is used, so the counter shows 2.
		Assert.Equal("2", text.text);
		// The counter follows the ball one unit up.
		Play.Near(new Vector3(-0.07f, 6.05f, 0), count.transform.position);
		// Back over the first block, nothing is laid; the later points get the last two.
		foreach (float x in new[] { 0.23f, -0.07f, 0.63f, 1.03f })
		{
			Play.ball.transform.position = new Vector3(x, 5.05f, 0);
			Play.Frames();
		}
		GameObject[] blocks = GameObject.FindGameObjectsWithTag("Block");
		Assert.Equal(3, blocks.Length);
		Play.Near(new Vector3(0, 4.8f, 0), blocks[0].transform.position);
		Play.Near(new Vector3(0.2f, 4.8f, 0), blocks[1].transform.position);
		Play.Near(new Vector3(0.6f, 4.8f, 0), blocks[2].transform.position);
		// Once all three blocks are used, the counter is empty.
		Assert.Equal("", text.text);
		// Entering the trigger again clears the old blocks and lays one under the ball's last x of
		// 1.03, snapped to 1, so the counter goes back to 2.
		Play.Enter(maker.gameObject);
		Play.Frames();
		Play.Near(new Vector3(1, 4.8f, 0), Assert.Single(GameObject.FindGameObjectsWithTag("Block")).transform.position);
		Assert.Equal("2", text.text);
	}

	[Fact]
	public void NoTunnelling_PutsAFastBodyBackJustShortOfWhatItPassed()
	{
		Play.Start();
		// The ball is moved far above so it cannot touch the wall or the shot.
		Play.ball.transform.position = new Vector3(0, 50, 0);
		GameObject wall = new GameObject("Wall");
		wall.transform.position = new Vector3(5, 0, 0);
		// The wall spans x 4.5 to 5.5, between the shot's start and its target x of 10.
		wall.AddComponent<BoxCollider>().size = new Vector3(1, 10, 10);
		GameObject shot = new GameObject("Shot");
		shot.AddComponent<SphereCollider>();
		Rigidbody body = shot.AddComponent<Rigidbody>();
		shot.AddComponent<DontGoThroughThings>().layerMask = 1;
		Play.Frames();
		// At 300 units a second, the jump to x 10 crosses the wall, so the body is expected to be
		// set back to the near side.
		body.velocity = new Vector3(300, 0, 0);
		body.position = new Vector3(10, 0, 0);
		Play.Frames();
		Play.Near(new Vector3(4.05f, 0, 0), body.position);
		// With no velocity, the same jump is left alone.
		body.velocity = Vector3.zero;
		body.position = new Vector3(10, 0, 0);
		Play.Frames();
		Assert.Equal(10, body.position.x);
		body.velocity = new Vector3(-300, 0, 0);
		// A trigger wall does not stop the body.
		wall.collider.isTrigger = true;
		body.position = Vector3.zero;
		Play.Frames();
		Assert.Equal(0, body.position.x);
		wall.collider.isTrigger = false;
		// Mask 1 covers only layer 0, so a wall on layer 8 is ignored.
		wall.layer = 8;
		body.position = new Vector3(10, 0, 0);
		Play.Frames();
		Assert.Equal(10, body.position.x);
	}

	static Mesh Water(GameObject water)
	{
		// Three vertices are enough for the MeshCollider, and the trigger BoxCollider is what
		// Play.Enter works against.
		Mesh mesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.forward } };
		water.AddComponent<MeshFilter>().mesh = mesh;
		water.AddComponent<MeshCollider>();
		water.AddComponent<BoxCollider>().isTrigger = true;
		return mesh;
	}

	[Fact]
	public void Waves_MoveTheMeshWhileThePlayerIsInsideAndSwitchByGroup()
	{
		Play.Start();
		GameObject sea = new GameObject("Sea");
		GameObject pond = new GameObject("Pond");
		Mesh seaMesh = Water(sea);
		Mesh pondMesh = Water(pond);
		Vector3[] rest = seaMesh.vertices;
		WaveMotion wave = sea.AddComponent<WaveMotion>();
		RippleMotion ripple = pond.AddComponent<RippleMotion>();
		wave.waveNormal = ripple.waveNormal = Vector3.up;
		wave.waveAxis = Vector3.right;
		wave.waveFrequency = ripple.waveFrequency = wave.timeMultiplier = ripple.timeMultiplier = 1;
		wave.axisOffset = ripple.axisOffset = 1;
		wave.waveMotionId = 1;
		WaveMotion other = sea.AddComponent<WaveMotion>();
		other.waveMotionId = 2;
		// The second component, in group 2, starts disabled so that the switcher can turn it on
		// later.
		other.enabled = false;
		Play.Frames();
		Vector3[] started = seaMesh.vertices;
		// After one frame, sea vertex 0 is expected at 0.5·sin(1), and pond vertex 1 is expected
		// at the same value with π added to the phase.
		Assert.Equal(0.5f * Mathf.Sin(1), started[0].y, 4);
		Assert.Equal(0.5f * Mathf.Sin(1 + Mathf.PI), pondMesh.vertices[1].y, 4);
		Vector3[] pondStarted = pondMesh.vertices;
		// While the player is outside, five more frames leave the mesh unchanged.
		Play.Frames(5);
		Assert.Equal(started, seaMesh.vertices);
		Play.Enter(sea);
		Play.Enter(pond);
		Play.Frames(5);
		Assert.NotEqual(started, seaMesh.vertices);
		Assert.NotEqual(pondStarted, pondMesh.vertices);
		SwitchWavableTrigger switcher = Level.MakeTrigger("Switch", Vector3.zero).AddComponent<SwitchWavableTrigger>();
		switcher.waveMotionId = 2;
		switcher.waveMotionGameObjects = new[] { sea };
		Play.Frames();
		// Entering the switcher turns on group 2, turns off group 1, and puts the sea mesh back to
		// its rest vertices.
		Play.Enter(switcher.gameObject);
		Assert.False(wave.enabled);
		Assert.True(other.enabled);
		Assert.Equal(rest, seaMesh.vertices);
	}

	[Fact]
	public void Deforming_PushesCoveredVerticesOntoTheColliderWhileThePlayerIsInside()
	{
		Play.Start();
		GameObject sheet = new GameObject("Sheet");
		Mesh mesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right * 2 }, normals = new[] { Vector3.up, Vector3.up } };
		sheet.AddComponent<MeshFilter>().mesh = mesh;
		GameObject rock = new GameObject("Rock");
		rock.AddComponent<SphereCollider>().radius = 1;
		// The sphere's top is at y 0.5. Vertex 0 is inside the sphere, and vertex 1 at x 2 is
		// outside it.
		rock.transform.position = new Vector3(0, -0.5f, 0);
		sheet.AddComponent<MeshCollisionDeformer>().others = new[] { rock };
		Play.Frames();
		Assert.Equal(Vector3.zero, mesh.vertices[0]);
		Play.Enter(sheet);
		Play.Frames();
		Play.Near(new Vector3(0, 0.5f, 0), mesh.vertices[0]);
		Assert.Equal(Vector3.right * 2, mesh.vertices[1]);
		// Once the rock is moved away, the vertex returns to its rest position.
		rock.transform.position = new Vector3(0, -5, 0);
		Play.Frames();
		Assert.Equal(Vector3.zero, mesh.vertices[0]);
		// After the player leaves, the rock no longer deforms the mesh.
		Play.Exit(sheet);
		rock.transform.position = new Vector3(0, -0.5f, 0);
		Play.Frames();
		Assert.Equal(Vector3.zero, mesh.vertices[0]);
	}
}
