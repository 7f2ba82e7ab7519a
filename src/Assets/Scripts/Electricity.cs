/*
 * Scrolls the material's texture diagonally over time, at different rates on the two axes.
 */
using UnityEngine;

public class Electricity : MonoBehaviour 
{
	Material mat;
	
	void Awake () 
	{
		mat = GetComponent<Renderer>().material;
	}
	
	void Update () 
	{		
		mat.mainTextureOffset = new Vector2(Time.time * 1.021f, Time.time * 0.372f);
	}
}
