/*
 * Calls Emit emitCalls times at start so the particle emitter begins already populated.
 */
using UnityEngine;

public class EmitterPrepopulate : MonoBehaviour
{
	public int emitCalls;
	
	void Start () 
	{
		for ( int i = 0; i < emitCalls; i ++ )
		{
			particleEmitter.Emit();
		}
	}
	
	void Update () 
	{
	
	}
}
