/*
 * Destroys every listed object the first time a Player-tagged collider enters; clearing the array
 * afterwards makes later entries do nothing.
 */
using UnityEngine;

public class GameObjectDestroyTrigger : MonoBehaviour
{
	public GameObject[] gameObjectsToDestroy;
	
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
	
	void OnTriggerEnter(Collider other)
	{
		if ( !other.tag.Equals("Player"))
			return;
		
		if ( gameObjectsToDestroy != null )
		{
			for ( int i = 0; i < gameObjectsToDestroy.Length; i ++ )
			{
				Destroy(gameObjectsToDestroy[i]);
			}
			gameObjectsToDestroy = null;
		}
	}
}
