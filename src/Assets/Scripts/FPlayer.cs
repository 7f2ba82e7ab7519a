/*
 * Forwards every trigger entry to Game.Collided with the other object's tag and GameObject.
 */
using UnityEngine;

public class FPlayer : MonoBehaviour 
{
	private Game game;
	 
	void Awake () 
	{
		game = (Game)GameObject.Find("Main Camera").GetComponent("Game");
	}
	
	void OnTriggerEnter(Collider col)
	{		
		GameObject gObj = col.gameObject;
		game.Collided(gObj.tag,gObj);				
	}
}
