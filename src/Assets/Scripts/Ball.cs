/*
 * Runs a kicked ball: it applies sideways spin, predicts by raycasting where the shot will reach
 * the goal so Game can send the keeper there, and reports collisions and triggers to Game.
 * Destroying this component, whether on a timer, a stall or leaving the field, runs OnDestroy,
 * which reports Missed.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    public float forceSpining = 0f; 
    public float initialSpining = 0f; 
    
    private Rigidbody rigid;
    private float timeStarted;
    private Game game;
    private Transform t;
    private ParticleEmitter emitter;
    public Transform tGoal;
    private RaycastHit hit;
    private bool keeperTriggered = false;
    private float nextRay;
    private TrailRenderer tr;
	
	void Awake () 
	{
        t = transform;
        tr = GetComponent<TrailRenderer>();
        rigid = GetComponent<Rigidbody>();
        timeStarted = Time.time;
        // Only this script is removed after 3 s, which fires OnDestroy; the Rigidbody stays until
        // 5 s, so the ball keeps moving for a moment after the shot is over.
        Destroy(this, 3.0f);
        Destroy(rigid, 5.0f);
        // Requires an object named "Main Camera" that carries a Game component.
        game = GameObject.Find("Main Camera").GetComponent<Game>();
        tr.enabled = true;
	}
	
    void LateUpdate()
    {
        if (forceSpining!=0f)
        {
            // Spin is a force along x scaled by frame time; forceSpining 2 at deltaTime 0.02 adds
            // 4 units this frame.
            rigid.AddForce(forceSpining * Time.deltaTime * 100f,0f,0f);
        }
        else if (t.position.z < 2.0f) {
            if (rigid.velocity.magnitude < 1.0f)
            {
                Destroy(this);
            }
        }
        // Ends the shot once the ball falls below y -2 or goes more than 1 unit past the goal's z.
        if (t.position.y < -2f || t.position.z > tGoal.position.z + 1f)
		{		
			Destroy(this);
		}
        // nextRay starts at 0 and grows by only 0.01 per check, so checks run every frame until it
        // passes Time.time.
        if (Time.time > nextRay && !keeperTriggered) 
		{
            // The look-ahead grows with forward speed: a z velocity of 15 starts the checks 5
            // units earlier.
            float aditionalDist = Mathf.Max(0, GetComponent<Rigidbody>().velocity.z / 3f);
			nextRay += 0.01f;
            if (t.position.z > tGoal.position.z - 0.5f - aditionalDist)
            {
                // Flat ray along the ground-plane velocity, so the keeper check ignores the ball's
                // height.
                Vector3 vProj = new Vector3(rigid.velocity.x, 0, rigid.velocity.z);
                if (Physics.Raycast(t.position, vProj, out hit, 10))
                {
                    if (hit.collider.CompareTag("KeepCheck"))
                    {
                        // The keeper target is fixed at height 0.5 and sent relative to the goal's
                        // position.
                        Vector3 hitPoint = new Vector3(hit.point.x, 0.5f, hit.point.z);
                        game.TriggerKeeper(hitPoint - tGoal.position);
                        keeperTriggered = true;
                    }
                }
            }
            if (!keeperTriggered)
            {
                // Wider window, with a ray aimed along the velocity and tilted down, followed
                // through up to two bounces.
                if (t.position.z > tGoal.position.z - 2.5f - aditionalDist)
                {
                    Vector3 rayOrigin = t.position;
                    Vector3 rayDirection = rigid.velocity + 1f * Vector3.down;
                    for (int bounceNo = 0; bounceNo < 2; bounceNo++)
                    {
                        if (Physics.Raycast(rayOrigin, rayDirection, out hit, 10))
                        {
                            if (hit.collider.CompareTag("KeepCheck"))
                            {
                                // Drops the hit point by 2 × distance to goal / z speed and shifts
                                // it right by total spin / 3; 4 units away at speed 8 with spin 3
                                // gives 1 down and 1 right. The 0.001 floor keeps the division
                                // finite.
                                Vector3 hitPoint = hit.point + Vector3.down * 2 * Mathf.Abs(tGoal.position.z - t.position.z) / (Mathf.Max(0.001f, Mathf.Abs(rigid.velocity.z))) + Vector3.right * (initialSpining + forceSpining) / 3;
                                // Keeps the predicted point from going below ground level.
                                hitPoint = new Vector3(hitPoint.x, Mathf.Max(0, hitPoint.y), hitPoint.z);
                                game.TriggerKeeper(hitPoint - tGoal.position);
                                keeperTriggered = true;
                                break;
                            }
                            else
                            {
                                rayOrigin = hit.point;
                                // The next segment starts at the bounce, reflected off the surface
                                // and pushed downward.
                                rayDirection = Vector3.Reflect(rayDirection, hit.normal) + Vector3.down * 2;
                            }
                        }
                    }
                }
            }
        }
        if (!keeperTriggered)
        {
            // The trail shows only while the ball moves faster than 0.4.
            tr.enabled = rigid.velocity.magnitude > 0.4f;
        }
    }

    void OnCollisionEnter(Collision col)
    {
        game.BallHit();
        if (col.gameObject.CompareTag("Bar") || col.gameObject.CompareTag("Stadium"))
        {
            game.VeryClose();
        }
        if (col.gameObject.CompareTag("Keeper"))
        {
            game.VeryClose();
            keeperTriggered = true;
            tr.enabled = false;
        }
    }

    void OnTriggerEnter(Collider col) 
	{
		if(col.gameObject.CompareTag("KeepHand"))
		{
            game.BallKept();
			keeperTriggered=true;
            tr.enabled = false;
		}
		if(col.gameObject.CompareTag("Goal"))
		{								
			game.Goal();
			keeperTriggered=true;
            tr.enabled = false;
		}
		if(col.gameObject.CompareTag("Close"))
		{								
			game.VeryClose();
			keeperTriggered=true;			
		}
        if (col.gameObject.CompareTag("HitTarget"))
        {
            if (col.transform.parent != null) 
            {
                // Detaches the hit target's group from its parent and removes it after 1 s.
                col.transform.parent.parent = null;
                Destroy(col.transform.parent.gameObject, 1.0f);
                if (col.transform.parent.FindChild("Can") != null)
                {
                    // The found child's parent is the group itself, so the whole group gets a
                    // Rigidbody with half the ball's velocity and a fixed tumble.
                    Rigidbody rb = col.transform.parent.FindChild("Can").parent.gameObject.AddComponent(typeof(Rigidbody)) as Rigidbody;
                    rb.velocity = rigid.velocity * 0.5f;
                    rb.angularVelocity = new Vector3(8.0f, 2.0f, 3.0f);
                }
                Transform tSymbol = col.transform;
                tSymbol.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0.15f, 0f);
                // Turns off the group's collider, so it no longer reports collisions or triggers.
                tSymbol.parent.GetComponent<Collider>().enabled = false;
                tSymbol.parent = null;
                Destroy(tSymbol.gameObject, 2f);
                game.TargetHit();
            }            
        }
    }
    void OnTriggerStay(Collider col) 
	{
        if (col.gameObject.CompareTag("Target"))
        {
            Vector3 center = col.transform.position - t.position;
            if (center.z >= 0f)
            {
                // Pulls toward a target only while it lies ahead; the force is 50 / distance, with
                // distance at least 1, so 10 at 5 units.
                rigid.AddForce(50f / Mathf.Max(1f, center.magnitude) * center.normalized);
            }            
        }
    }
	
	void OnDestroy() 
	{
        // Runs for every removal of this component, including the timed one in Awake.
        game.Missed();
        tr.enabled = false;
	}
	
}
