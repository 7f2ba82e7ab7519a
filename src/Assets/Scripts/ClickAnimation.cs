/*
 * Gives pressed feedback: while the mouse is held over this collider it shrinks the object in 5%
 * steps to 0.1 below toScale, then eases it back once released. The collider is scaled inversely
 * so its world size stays the same. It stays idle while a PopupButton component is attached.
 */
using UnityEngine;

public class ClickAnimation : MonoBehaviour
{	//this = what this script is attached to
	private Ray ray;
	private RaycastHit hit = new RaycastHit();
	private Vector3 colliderScale;
	private BoxCollider collidr;
	private bool isOver = false;
    public bool resizeCollider = true;
	[HideInInspector]
	public Vector3 actualScale;
    private float scale = 1f;
    private float toScale = 1f;
    private bool isDone = false;
    private float nextCheck = 0f;
    public string id = string.Empty;
    public string command;
    
	void Start () {
		collidr = transform.GetComponent<BoxCollider>();
		actualScale = transform.localScale;
		if (collidr != null) {
			colliderScale = collidr.size;
		}
	}
	
	void Update () {   
	    if (!isDone && Time.time > nextCheck)
	    {
	        // Polls every 0.2 s and resamples actualScale, so any rescaling done from outside is
	        // adopted as the base.
	        nextCheck = Time.time + 0.2f; // check after some time if it is supposed to react on click
	        isDone = GetComponent("PopupButton") == null;
	        actualScale = transform.localScale;
	    }
        if (isDone)
        {
            isOver = false;
            if (Input.GetMouseButton(0))
            {
                // Casts from the last camera in the list, against layer 8 only, up to 60 units.
                ray = Camera.allCameras[Camera.allCameras.Length - 1].ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit, 60.0f, 1 << 8))
                {
                    isOver = hit.collider.Equals(GetComponent<Collider>());
                }
            }
            if (isOver && scale > toScale - 0.1f)
            {
                // From 1 the scale goes 0.95, then 0.9025, then is clamped at 0.9.
                scale = Mathf.Max((toScale - 0.1f), scale * 0.95f);
                transform.localScale = actualScale * scale;
                if (collidr != null && scale > 0 && resizeCollider)
                {
                    // Dividing by scale keeps the collider's world size fixed, so the pointer does
                    // not slip off the shrinking button.
                    collidr.size = colliderScale / scale;
                }
            }
            if (!isOver && scale < toScale)
            {
                // Grows 5% per frame, capped at toScale.
                scale = Mathf.Min(toScale, scale * 1.05f);
                if (scale > toScale)
                {
                    scale = toScale;
                }
                transform.localScale = actualScale * scale;
                if (collidr != null && scale > 0 && resizeCollider)
                {
                    collidr.size = colliderScale / scale;
                }
            }
            if (!isOver && scale > toScale)
            {
                // Brings a scale above toScale down in 5% steps.
                scale = Mathf.Max(toScale, scale * 0.95f);
                if (scale < toScale)
                {
                    scale = toScale;
                }
                transform.localScale = actualScale * scale;
                if (collidr != null && scale > 0 && resizeCollider)
                {
                    collidr.size = colliderScale / scale;
                }
            }
        }        
	}  
}
