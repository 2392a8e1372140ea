/*
 * Drives the ball and the behaviours around it through the Play helper. Each test calls Play.Start
 * to rebuild the scene, then sets Host input, body fields or trigger and collision messages by
 * hand. It advances frames with Play.Frames and then checks the state that results. Nothing moves
 * or collides on its own, so every contact and trigger the game should react to is sent explicitly
 * with Play.Enter, Play.Exit or Play.Touch.
 */
using UnityEngine;
using Xunit;

/// <summary>The ball, its powers, the camera, the cannon and followers.</summary>
public class BallTests
{
	/// <summary>
	/// One frame of Horizontal axis 1 is expected to give angular velocity (0,0,-1) with drag 10.
	/// Then the mouse held at the right screen edge, with LeftShift down, is expected to reach
	/// (0,0,-20) after 30 frames with drag 0.0001. So the mouse path must spin about z the same way
	/// the axis does, and Shift must lower the drag.
	/// </summary>
	[Fact]
	public void Roll_TurnsAxisOrMouseIntoCappedTorqueAndShiftLowersTheDrag()
	{
		Play.Start();
		Rigidbody body = Play.ball.rigidbody;
		Host.axes["Horizontal"] = 1;
		Play.Frames();
		Play.Near(new Vector3(0, 0, -1), body.angularVelocity);
		Assert.Equal(10, body.angularDrag);
		// Clearing the axes and zeroing the spin keeps the first step's torque out of the mouse
		// measurement.
		Host.axes.Clear();
		body.angularVelocity = Vector3.zero;
		Host.mouseButton = true;
		// Screen.width puts the cursor at the right edge, and Screen.height / 2 puts it on the
		// vertical midline.
		Host.mousePosition = new Vector3(Screen.width, Screen.height / 2, 0);
		Host.keys.Add(KeyCode.LeftShift);
		Play.Frames(30);
		Play.Near(new Vector3(0, 0, -20), body.angularVelocity);
		Assert.Equal(0.0001f, body.angularDrag);
	}

	/// <summary>
	/// Eight frames at velocity (3,0,0) are expected to push vertex 0 out by 0.84375 in x, while
	/// vertex 1 moves less than 0.001. Eight frames at rest must then give back exactly the first
	/// vertex array, so the stretch is rebuilt from the rest shape each time and is not
	/// accumulated.
	/// </summary>
	[Fact]
	public void Stretch_MovesVerticesAlongTheAveragedVelocityFromTheRestShape()
	{
		Play.Start();
		Mesh mesh = Play.ball.GetComponent<MeshFilter>().mesh;
		Vector3[] rest = mesh.vertices;
		Play.ball.rigidbody.velocity = new Vector3(3, 0, 0);
		Play.Frames(8);
		// Vertex 0 faces +x, along the motion; vertex 1 faces away from it.
		Vector3[] stretched = mesh.vertices;
		Assert.Equal(0.84375f, stretched[0].x - rest[0].x, 4);
		Assert.True(Mathf.Abs(stretched[1].x - rest[1].x) < 0.001f);
		Play.ball.rigidbody.velocity = Vector3.zero;
		Play.Frames(8);
		Assert.Equal(rest, mesh.vertices);
	}

	/// <summary>
	/// The pickup grants the power and is gone after one frame. Holding F for 300 frames drains the
	/// timer to 0, leaves the upward speed within 0.3 of 52.5 (250 × 0.21), and shows the zero
	/// timer in the GUI. Releasing F for 300 frames refills the timer to 5 and removes the Float
	/// line.
	/// </summary>
	[Fact]
	public void FloatPower_LiftsWhileTheTimerLastsAndRefillsOnRelease()
	{
		Play.Start();
		GameObject pickup = Level.MakeTrigger("Float", Vector3.zero);
		pickup.AddComponent<PowerPickupFloat>();
		Play.Frames();
		Play.Enter(pickup);
		Play.Frames();
		GooMotion motion = Play.ball.GetComponent<GooMotion>();
		Assert.True(motion.specialPowerFloat);
		Assert.True(pickup == null);
		Host.keys.Add(KeyCode.F);
		Play.Frames(300);
		Assert.Equal(0, motion.specialPowerFloatTimeRemaining);
		Assert.InRange(Play.ball.rigidbody.velocity.y, 250 * 0.21f - 0.3f, 250 * 0.21f + 0.3f);
		Assert.Contains("Float: 0", Host.gui);
		Host.keys.Clear();
		Play.Frames(300);
		Assert.Equal(5, motion.specialPowerFloatTimeRemaining);
		Assert.DoesNotContain(Host.gui, text => text.StartsWith("Float"));
	}

	/// <summary>
	/// A contact pulls only when the touched object's canStick is set. The first contact leaves
	/// gravity on; the second turns gravity off and sets velocity to (0.2,0,0), toward the wall at
	/// +x and opposite the -x contact normal. Space held during a later contact turns gravity back
	/// on.
	/// </summary>
	[Fact]
	public void StickyPower_PullsTowardCanStickContactsUntilSpace()
	{
		Play.Start();
		GameObject pickup = Level.MakeTrigger("Sticky", Vector3.zero);
		pickup.AddComponent<PowerPickupSticky>();
		GameObject wall = Level.MakeTrigger("Wall", new Vector3(1, 0, 0));
		ObjectProperties wallProperties = wall.AddComponent<ObjectProperties>();
		Play.Frames();
		Play.Enter(pickup);
		Assert.True(Play.ball.GetComponent<GooMotion>().specialPowerSticky);
		Play.ball.SendMessage("OnCollisionStay", Play.Touch(wall, -Vector3.right));
		Play.Frames();
		Assert.True(Play.ball.rigidbody.useGravity);
		wallProperties.canStick = true;
		Play.ball.SendMessage("OnCollisionStay", Play.Touch(wall, -Vector3.right));
		Play.Frames();
		Assert.False(Play.ball.rigidbody.useGravity);
		Play.Near(new Vector3(0.2f, 0, 0), Play.ball.rigidbody.velocity);
		Play.ball.SendMessage("OnCollisionStay", Play.Touch(wall, -Vector3.right));
		Host.keys.Add(KeyCode.Space);
		Play.Frames();
		Assert.True(Play.ball.rigidbody.useGravity);
	}

	/// <summary>
	/// The prefs are written after Play.Start has built the ball but before its first frame, so the
	/// game must read them during frames, not at construction. The ball is expected at the saved
	/// point (5,1,-2), while the checkpoint stays at the origin.
	/// </summary>
	[Fact]
	public void SavedProgress_StartsWithSavedPowersAtTheSavedWorldPoint()
	{
		Play.Start("World01");
		PlayerPrefs.SetInt("specialPowerFloat", 1);
		PlayerPrefs.SetInt("specialPowerSticky", 1);
		PlayerPrefs.SetFloat("worldX", 5);
		PlayerPrefs.SetFloat("worldY", 1);
		PlayerPrefs.SetFloat("worldZ", -2);
		Play.Frames();
		GooMotion motion = Play.ball.GetComponent<GooMotion>();
		Assert.True(motion.specialPowerFloat && motion.specialPowerSticky);
		Play.Near(new Vector3(5, 1, -2), Play.ball.transform.position);
		Play.Near(Vector3.zero, motion.checkPointPosition);
	}

	/// <summary>
	/// The message goes to the player ball, yet the other ball is the one expected to wake. No
	/// frame runs between the send and the check, so the wake-up must happen inside the collision
	/// handler itself.
	/// </summary>
	[Fact]
	public void Waking_ABallTouchedByAnotherBecomesActive()
	{
		Play.Start();
		GameObject other = Level.MakeBall(new Vector3(1, 0, 0));
		other.GetComponent<GooMotion>().isMotionActive = false;
		Play.Frames();
		Play.ball.SendMessage("OnCollisionEnter", Play.Touch(other));
		Assert.True(other.GetComponent<GooMotion>().isMotionActive);
	}

	[Fact]
	public void Camera_FollowsTheActiveBallsStepsOffsetsAndReloadsWhenNoneIsLeft()
	{
		Play.Start();
		GameObject other = Level.MakeBall(new Vector3(4, 0, 0));
		Play.Frames();
		Vector3 offset = new Vector3(0, 10, -10);
		// With balls at x 0 and 4, the camera aims at the midpoint (2,0,0). The base offset
		// (0,10,-10), about 14.14 long, is lengthened by 4 to about 18.14, which puts the camera
		// near (2,12.83,-12.83).
		Vector3 expected = new Vector3(2, 0, 0) + offset.normalized * (offset.magnitude + 4);
		Play.Near(expected, Play.camera.transform.position);
		Play.Near((new Vector3(2, 0, 0) - expected).normalized, Play.camera.transform.forward);
		// V steps the next offset by -22.5 degrees about x. The last step then expects the level
		// to reload once no ball is active: the players are gone and the level clock reads 0.
		Host.keys.Add(KeyCode.V);
		Play.Frames();
		Play.Near(Quaternion.AngleAxis(-22.5f, Vector3.right) * offset, Play.camera.GetComponent<CameraFollowScript>().camOffsetNext);
		Play.ball.GetComponent<GooMotion>().isMotionActive = false;
		other.GetComponent<GooMotion>().isMotionActive = false;
		Play.Frames();
		Assert.Empty(GameObject.FindGameObjectsWithTag("Player"));
		Assert.Equal(0, Time.timeSinceLevelLoad);
	}

	/// <summary>
	/// A trigger turned 90 degrees about y carries the offset (0,10,-10) round to (-10,10,0). The
	/// 200 frames give the eased turn time to finish.
	/// </summary>
	[Fact]
	public void CameraTurn_TurnsTheOffsetsByTheTriggersRotation()
	{
		Play.Start();
		GameObject turn = Level.MakeTrigger("Turn", Vector3.zero);
		turn.transform.rotation = Quaternion.AngleAxis(90, Vector3.up);
		turn.AddComponent<ChangeCamOffset>();
		Play.Frames();
		Play.Enter(turn);
		Play.Frames(200);
		Play.Near(new Vector3(-10, 10, 0), Play.camera.GetComponent<CameraFollowScript>().camOffset);
	}

	/// <summary>
	/// The follower sits at target plus offset, (3,1,0), and faces along (3,-9,10), its position
	/// minus the camera at (0,10,-10). Once the target is destroyed, moving the target no longer
	/// moves the follower.
	/// </summary>
	[Fact]
	public void Follow_KeepsTheOffsetFacingAwayFromTheCameraUntilTheTargetGoes()
	{
		Play.Start();
		GameObject target = new GameObject("Target");
		target.transform.position = new Vector3(3, 0, 0);
		FollowObject follower = new GameObject("Label").AddComponent<FollowObject>();
		follower.objectToFollow = target;
		follower.offsetFromCamPosition = Vector3.up;
		follower.orientToCamera = true;
		Play.Frames();
		Play.Near(new Vector3(3, 1, 0), follower.transform.position);
		Play.Near(new Vector3(3, -9, 10).normalized, follower.transform.forward);
		Object.Destroy(target);
		Play.Frames();
		target.transform.position = new Vector3(9, 0, 0);
		Play.Frames();
		Play.Near(new Vector3(3, 1, 0), follower.transform.position);
	}

	/// <summary>
	/// After entry, 25 frames of Horizontal 1 swing the barrel toward +x. Pressing Space leaves the
	/// ball still, and releasing Space fires it at speed 2 along the barrel for power 100. After
	/// the exit, the barrel is still turned 70 frames later and is back on Vector3.forward after
	/// 200 more.
	/// </summary>
	[Fact]
	public void Cannon_AimsFiresAlongTheBarrelAndEasesBackAfterTheExit()
	{
		Play.Start();
		GameObject cannon = Level.MakeTrigger("Cannon", Vector3.zero);
		cannon.AddComponent<CannonControl>().cannonPower = 100;
		Play.Frames();
		Play.Enter(cannon);
		Host.axes["Horizontal"] = 1;
		Play.Frames(25);
		Host.axes.Clear();
		Assert.True(cannon.transform.forward.x > 0.3f);
		Host.keys.Add(KeyCode.Space);
		Play.Frames();
		Assert.Equal(0, Play.ball.rigidbody.velocity.magnitude);
		Host.keys.Clear();
		Play.Frames();
		Assert.Equal(2, Play.ball.rigidbody.velocity.magnitude, 3);
		Assert.True(Vector3.Dot(Play.ball.rigidbody.velocity.normalized, cannon.transform.forward) > 0.99f);
		Play.Exit(cannon);
		Play.Frames(70);
		Assert.True(cannon.transform.forward.x > 0.3f);
		Play.Frames(200);
		Play.Near(Vector3.forward, cannon.transform.forward);
	}
}
