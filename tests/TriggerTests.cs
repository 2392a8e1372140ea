/*
 * Builds triggers and scene objects with Level.MakeTrigger or new GameObject and plays a frame
 * first. It then sends the trigger or collision messages by hand and checks the game state.
 * Destruction is checked with == null after one further frame, because the tests expect objects to
 * be gone only then.
 */
using UnityEngine;
using Xunit;

/// <summary>Triggers and world objects.</summary>
public class TriggerTests
{
	/// <summary>
	/// The count goes from 0 to 1, and the pickup is gone by the next frame.
	/// </summary>
	[Fact]
	public void Goo_AddsOneToTheCountAndLeaves()
	{
		Play.Start();
		GameObject goo = Level.MakeTrigger("Goo", Vector3.zero);
		goo.AddComponent<GooCollectTrigger>();
		Play.Frames();
		Play.Enter(goo);
		Play.Frames();
		Assert.Equal(1, Play.gui.gooCount);
		Assert.True(goo == null);
	}

	/// <summary>
	/// With 0 goo against 1 required, the door shows its tip until exit. With 1 goo it opens by
	/// being destroyed.
	/// </summary>
	[Fact]
	public void Door_OpensWithEnoughGooElseShowsItsTipUntilExit()
	{
		Play.Start();
		GameObject door = Level.MakeTrigger("Door", Vector3.zero);
		door.AddComponent<DoorScript>().gooRequired = 1;
		Play.Frames();
		Play.Enter(door);
		Assert.Equal("Not enough goo.  1 goo required.", Play.gui.tipText);
		Play.Exit(door);
		Assert.Null(Play.gui.tipText);
		Play.gui.gooCount = 1;
		Play.Enter(door);
		Play.Frames();
		Assert.True(door == null);
	}

	/// <summary>
	/// Entering the checkpoint while the ball is at (3,0.2,0) records that point. The death trigger
	/// then puts the ball back there and zeros both its velocity and its angular velocity.
	/// </summary>
	[Fact]
	public void CheckpointAndDeath_SendThePlayerBackWithItsMotionCleared()
	{
		Play.Start();
		GameObject checkpoint = Level.MakeTrigger("Checkpoint", new Vector3(3, 0, 0));
		checkpoint.AddComponent<CheckPointScript>();
		GameObject death = Level.MakeTrigger("Pit", new Vector3(3, -10, 0));
		death.AddComponent<RemoveSphereDeath>();
		Play.Frames();
		Play.ball.transform.position = new Vector3(3, 0.2f, 0);
		Play.Enter(checkpoint);
		Assert.Equal("Check Point", Play.gui.tipText);
		Play.ball.transform.position = new Vector3(3, -10, 0);
		Play.ball.rigidbody.velocity = new Vector3(1, -5, 0);
		Play.ball.rigidbody.angularVelocity = Vector3.one;
		Play.Enter(death);
		Play.Near(new Vector3(3, 0.2f, 0), Play.ball.transform.position);
		Assert.Equal(Vector3.zero, Play.ball.rigidbody.velocity);
		Assert.Equal(Vector3.zero, Play.ball.rigidbody.angularVelocity);
	}

	/// <summary>
	/// The spark has a Rigidbody, a MeshRenderer and a child emitter. It is stopped, loses gravity
	/// and is hidden, its emitter stops and its animator is set to auto-destruct, yet nothing of it
	/// is destroyed. The rock has none of these and is destroyed together with its child.
	/// </summary>
	[Fact]
	public void Death_HaltsAndHidesEmittersAndDestroysTheRest()
	{
		Play.Start();
		GameObject death = Level.MakeTrigger("Pit", Vector3.zero);
		death.AddComponent<RemoveSphereDeath>();
		GameObject spark = new GameObject("Spark");
		spark.AddComponent<SphereCollider>();
		spark.AddComponent<Rigidbody>().velocity = Vector3.one;
		MeshRenderer look = spark.AddComponent<MeshRenderer>();
		GameObject trail = new GameObject("Trail");
		trail.transform.parent = spark.transform;
		ParticleEmitter emitter = trail.AddComponent<ParticleEmitter>();
		ParticleAnimator animator = trail.AddComponent<ParticleAnimator>();
		GameObject rock = new GameObject("Rock");
		rock.AddComponent<SphereCollider>();
		GameObject moss = new GameObject("Moss");
		moss.transform.parent = rock.transform;
		Play.Frames();
		Play.Enter(death, spark);
		Play.Enter(death, rock);
		Play.Frames();
		Assert.False(spark.rigidbody.useGravity);
		Assert.Equal(Vector3.zero, spark.rigidbody.velocity);
		Assert.True(animator.autodestruct && !emitter.emit && !look.enabled && spark != null && trail != null);
		Assert.True(rock == null && moss == null);
	}

	/// <summary>
	/// The finished level's tip shows its saved goo and its 95 seconds as 01:35, while the
	/// unfinished one reads Unfinished. Entering saves a return point of x 5 and y 0.2. Leaving the
	/// other trigger keeps the tip; only leaving the one that set it clears it.
	/// </summary>
	[Fact]
	public void GuideTips_ShowTheLevelsSavedResultsAndSaveTheReturnPoint()
	{
		Play.Start("World01");
		PlayerPrefs.SetInt("GooBallLevel02-goo", 3);
		PlayerPrefs.SetInt("GooBallLevel02-time", 95);
		GuideTip finished = Level.MakeTrigger("Entry 2", new Vector3(5, 0, 1)).AddComponent<GuideTip>();
		GuideTip unfinished = Level.MakeTrigger("Entry 3", Vector3.zero).AddComponent<GuideTip>();
		finished.isLevelEntryTip = unfinished.isLevelEntryTip = true;
		finished.levelName = "GooBallLevel02";
		unfinished.levelName = "GooBallLevel03";
		finished.displayName = "Level 2";
		unfinished.displayName = "Level 3";
		Play.Frames();
		Assert.Equal("Level 3\nUnfinished", unfinished.triggerTipText);
		Play.Enter(finished.gameObject);
		Assert.Equal("Level 2\nGoo Collected: 3\nTime: 01:35", Play.gui.tipText);
		Assert.Equal(0.2f, PlayerPrefs.GetFloat("worldY"));
		Assert.Equal(5, PlayerPrefs.GetFloat("worldX"));
		Play.Exit(unfinished.gameObject);
		Assert.NotNull(Play.gui.tipText);
		Play.Exit(finished.gameObject);
		Assert.Null(Play.gui.tipText);
	}

	/// <summary>
	/// Turning the fan 90 degrees about z moves its up from +y to -x, so one stay message pushes
	/// the velocity to (-0.4,0,0).
	/// </summary>
	[Fact]
	public void Force_PushesEachBodyInsideAlongItsUp()
	{
		Play.Start();
		GameObject force = Level.MakeTrigger("Fan", Vector3.zero);
		force.transform.rotation = Quaternion.AngleAxis(90, Vector3.forward);
		force.AddComponent<ForceTrigger>();
		Play.Frames();
		force.SendMessage("OnTriggerStay", Play.ball.collider);
		Play.Near(new Vector3(-0.4f, 0, 0), Play.ball.rigidbody.velocity);
	}

	/// <summary>
	/// Two entries give two Crate copies within 0.05 of the spawn point, each with its own
	/// Rigidbody. The tagged prefab itself must not be found by the tag search, or the count would
	/// be 3.
	/// </summary>
	[Fact]
	public void Spawn_CopiesThePrefabAtTheSpawnPointOnEachEntry()
	{
		Play.Start();
		GameObject crate = Host.Prefab("Crate");
		crate.tag = "Crate";
		crate.AddComponent<Rigidbody>();
		GameObject point = new GameObject("Spawn Point");
		point.transform.position = new Vector3(0, 5, 0);
		PhysicsSpawnTrigger spawner = Level.MakeTrigger("Spawner", Vector3.zero).AddComponent<PhysicsSpawnTrigger>();
		spawner.spawnPoint = point;
		spawner.prefabToCreate = crate;
		Play.Frames();
		Play.Enter(spawner.gameObject);
		Play.Enter(spawner.gameObject);
		GameObject[] copies = GameObject.FindGameObjectsWithTag("Crate");
		Assert.Equal(2, copies.Length);
		Assert.All(copies, copy => Assert.True(Vector3.Distance(copy.transform.position, point.transform.position) <= 0.05f));
		Assert.True(copies[0].rigidbody != copies[1].rigidbody);
	}

	/// <summary>
	/// Both listed objects are destroyed and the list becomes null, so a later entry has nothing
	/// left to destroy.
	/// </summary>
	[Fact]
	public void DestroyTrigger_DestroysItsListOnce()
	{
		Play.Start();
		GameObject first = new GameObject("Bridge");
		GameObject second = new GameObject("Rail");
		GameObjectDestroyTrigger trigger = Level.MakeTrigger("Collapse", Vector3.zero).AddComponent<GameObjectDestroyTrigger>();
		trigger.gameObjectsToDestroy = new[] { first, second };
		Play.Frames();
		Play.Enter(trigger.gameObject);
		Play.Frames();
		Assert.True(first == null && second == null);
		Assert.Null(trigger.gameObjectsToDestroy);
	}

	/// <summary>
	/// A test block whose material alpha the fire lowers when canMelt is set.
	/// </summary>
	static GameObject Block(string name, bool canMelt)
	{
		GameObject block = new GameObject(name);
		block.AddComponent<SphereCollider>();
		block.AddComponent<MeshRenderer>();
		block.AddComponent<ObjectProperties>().canMelt = canMelt;
		return block;
	}

	/// <summary>
	/// While fireActive is false a contact changes nothing. Once it is active, one stay message
	/// takes the meltable block's alpha from 1 to 0.4 at meltRate 30, and the next one melts it
	/// away by the following frame. The solid block keeps alpha 1 throughout.
	/// </summary>
	[Fact]
	public void Fire_WhileActiveMeltsTouchingMeltableObjectsAway()
	{
		Play.Start();
		FireAction fire = new GameObject("Fire").AddComponent<FireAction>();
		fire.meltRate = 30;
		GameObject ice = Block("Ice", true);
		GameObject stone = Block("Stone", false);
		Collision touch = new Collision { contacts = new[] { new ContactPoint { otherCollider = ice.collider }, new ContactPoint { otherCollider = stone.collider } } };
		Play.Frames();
		fire.gameObject.SendMessage("OnCollisionStay", touch);
		Assert.Equal(1, ice.renderer.material.color.a);
		fire.fireActive = true;
		fire.gameObject.SendMessage("OnCollisionStay", touch);
		Assert.Equal(0.4f, ice.renderer.material.color.a, 4);
		fire.gameObject.SendMessage("OnCollisionStay", touch);
		Play.Frames();
		Assert.True(ice == null);
		Assert.Equal(1, stone.renderer.material.color.a);
	}

	/// <summary>
	/// At rate 25, the first touch lowers the green channel from 1 to 0.5. After a second touch the
	/// object still exists; after a third it is gone by the next frame.
	/// </summary>
	[Fact]
	public void Fade_DarkensWhileTouchedAndLeavesWhenBlack()
	{
		Play.Start();
		GameObject fader = new GameObject("Fader");
		fader.AddComponent<MeshRenderer>();
		fader.AddComponent<FadeAwayObject>().rate = 25;
		Play.Frames();
		fader.SendMessage("OnCollisionStay", Play.Touch(Play.ball));
		Assert.Equal(0.5f, fader.renderer.material.color.g, 4);
		fader.SendMessage("OnCollisionStay", Play.Touch(Play.ball));
		Play.Frames();
		Assert.True(fader != null);
		fader.SendMessage("OnCollisionStay", Play.Touch(Play.ball));
		Play.Frames();
		Assert.True(fader == null);
	}

	/// <summary>
	/// A speed of 5, above threshold 2, plays nothing in the first frame. After 100 more frames a
	/// speed of 1, below the threshold, stays silent, and the speed-5 hit plays.
	/// </summary>
	[Fact]
	public void Sound_PlaysOnAHardCollisionAfterTheFirstTwoSeconds()
	{
		Play.Start();
		GameObject bell = new GameObject("Bell");
		AudioSource sound = bell.AddComponent<AudioSource>();
		bell.AddComponent<SoundOnCollision>().velocityMagThreshold = 2;
		Collision hard = new Collision { relativeVelocity = new Vector3(0, 5, 0) };
		Play.Frames();
		bell.SendMessage("OnCollisionEnter", hard);
		Assert.False(sound.isPlaying);
		Play.Frames(100);
		bell.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = Vector3.up });
		Assert.False(sound.isPlaying);
		bell.SendMessage("OnCollisionEnter", hard);
		Assert.True(sound.isPlaying);
	}

	/// <summary>
	/// emitCalls 3 gives exactly 3 bursts over 5 frames, so emitting happens at start only.
	/// </summary>
	[Fact]
	public void Emitter_EmitsItsBurstsAtStart()
	{
		Play.Start();
		GameObject smoke = new GameObject("Smoke");
		ParticleEmitter emitter = smoke.AddComponent<ParticleEmitter>();
		smoke.AddComponent<EmitterPrepopulate>().emitCalls = 3;
		Play.Frames(5);
		Assert.Equal(3, emitter.bursts);
	}

	/// <summary>
	/// Each state's speed is drawn within 2 to 3 before the player arrives. With isTriggered false
	/// nothing plays until the player enters. After entry, 4 frames are too few for the 0.1 delay
	/// and 6 are enough.
	/// </summary>
	[Fact]
	public void Animation_WaitsForThePlayerThenPlaysOnceAfterItsDelayAtASpeedInRange()
	{
		Play.Start();
		GameObject gate = Level.MakeTrigger("Gate", Vector3.zero);
		Animation animation = gate.AddComponent<Animation>();
		animation.states.Add(new AnimationState());
		animation.states.Add(new AnimationState());
		AnimationInitiator starter = gate.AddComponent<AnimationInitiator>();
		starter.delay = 0.1f;
		starter.animationSpeedMin = 2;
		starter.animationSpeedMax = 3;
		starter.isTriggered = false;
		Play.Frames(10);
		Assert.All(animation.states, state => Assert.InRange(state.speed, 2, 3));
		Assert.False(animation.isPlaying);
		Play.Enter(gate);
		Play.Frames(4);
		Assert.False(animation.isPlaying);
		Play.Frames(2);
		Assert.True(animation.isPlaying);
	}
}
