/*
 * While isDone is set, each frame casts a ray from the last camera in Camera.allCameras through
 * the mouse position against layer 8, up to 60 units away. While the left button is held over this
 * object's own collider, the object eases along the chosen local axis toward toPos; otherwise it
 * eases back to where it started.
 */
using UnityEngine;

public class ClickSlide : MonoBehaviour
{	//this = what this script is attached to	
	private Ray ray;	
	private RaycastHit hit = new RaycastHit();
	/// <summary>
	/// Cleared at the start of every frame, so the object only stays out while the button is
	/// actually held over it.
	/// </summary>
	private bool isOver = false;
    public float toPos = 0.4f;
    /// <summary>
    /// Current offset from the rest position, kept between 0 and toPos.
    /// </summary>
    float pos = 0.0f;
    public Axis axis = Axis.X;
    public bool reverse = false;
    public bool isDone = true;
    float lastClick = 0f;
    public enum Axis { X = 1, Y = 2, Z = 3};
	
	void LateUpdate () {		
        if (isDone)
        {
            isOver = false;
            if (Input.GetMouseButton(0))
            {
                ray = Camera.allCameras[Camera.allCameras.Length - 1].ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit, 60.0f, 1 << 8))
                {                    
                    isOver = hit.collider.Equals(GetComponent<Collider>());
                    if (isOver && Input.GetMouseButtonDown(0))
                    {
                        lastClick = Time.time;
                    }
                }
            }
            if (Input.GetMouseButtonUp(0))
            {
                ray = Camera.allCameras[Camera.allCameras.Length - 1].ScreenPointToRay(Input.mousePosition);
                if (Time.time > lastClick + 0.25f && Physics.Raycast(ray, out hit, 60.0f, 1 << 8) && hit.collider.Equals(GetComponent<Collider>()))
                {                              
                }
            }
            if (isOver && pos < toPos)
            {                
                // Each frame covers 40% of the remaining gap: with toPos 0.4, pos goes 0 → 0.16 →
                // 0.256 → 0.314, approaching but never passing toPos.
                float change = (toPos - pos) * 0.4f;
                pos = Mathf.Min(toPos, pos + change);
                change *= reverse ? -1 : 1;
                // The Z component uses the opposite sign to X and Y, and reverse flips all three,
                // so the slide-back step below mirrors this one exactly.
                transform.Translate(axis == Axis.X ? change : 0, axis == Axis.Y ? change : 0, axis == Axis.Z ? -change : 0);
            }
            if (!isOver && pos > 0f)
            {
                // The return also removes 40% of the remaining offset per frame, so it slows as it
                // nears the rest position.
                float change = (pos) * 0.4f;
                pos = Mathf.Max(0, pos - change);
                change *= reverse ? -1 : 1;
                transform.Translate(axis == Axis.X ? -change : 0, axis == Axis.Y ? -change : 0, axis == Axis.Z ? change : 0);
            }   
        }    
	}
}
