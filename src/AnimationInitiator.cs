/*
 * Plays the target's legacy Animation once after a delay, counted down only while isTriggered is
 * set; a Player-tagged collider entering this trigger sets it. Start picks the delay and gives
 * each animation state a random speed.
 */
using UnityEngine;

public class AnimationInitiator : MonoBehaviour
{
	public float delay;
	public float remainingDelay;
	public bool isTriggered=true;
	public GameObject go;
	public bool randomDelay;
	
	bool hasStarted;
	
	public float animationSpeedMin = 1.0f;
	public float animationSpeedMax = 1.0f;
	
	void Start ()
	{
		remainingDelay = delay;
		if ( go == null )
		{
			go = this.gameObject;
		}
		
		if ( randomDelay )
		{
			if ( delay != 0.0f )
			{
				// A delay of 2 with Random.value 0.25 gives 0.5 seconds; a zero delay draws a
				// value from 0 to 1 instead.
				delay = Random.value*delay;
			}
			else
			{
				delay = Random.value;
			}
			remainingDelay = delay;
		}
		
		foreach (AnimationState aState in go.animation ) 
		{
			aState.speed = animationSpeedMin + (animationSpeedMax-animationSpeedMin)*UnityEngine.Random.value;
		}
	}
	
	void Update ()
	{	
		if ( hasStarted )
			return;
		
		if ( !isTriggered )
			return;
		
		if ( remainingDelay > 0.0f )
		{
			remainingDelay -= Time.deltaTime;
		}
		
		if ( remainingDelay <= 0.0f && !go.animation.isPlaying)
		{
			go.animation.Play();
			hasStarted= true;
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if ( isTriggered )
			return;
			
		if (!other.tag.Equals("Player"))
			return;
		
		isTriggered = true;
	}
}
