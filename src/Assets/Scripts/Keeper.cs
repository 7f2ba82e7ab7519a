/*
 * Moves a goalkeeper by hand each frame while its Animator plays a catch state, and lowers it back
 * to the ground otherwise. Execute switches the Animator to a new action bool and stores the catch
 * target whose height LateUpdate uses for lift. KeepBall is a guarded shortcut to Execute. The
 * shadow follows the hip along the ground.
 */
using UnityEngine;

public class Keeper : MonoBehaviour {
	private Transform competitor;
	private PlayerHashIds hashIds;
	private Animator playerAnimator;
	private Animator competitorAnimator;
	private Transform playerHip;
	private Renderer playerRenderer;
	private Transform pShadow;
	
	public Transform ball;
	private float jumpAgg;
	/// <summary>
	/// Scale of the sideways step; Execute re-rolls it on each action.
	/// </summary>
	float multip = 0.03f;
	private Vector3 catchTarget;
	
	public Transform leftHand;
	public Transform rightHand;
	
	void Awake() {
		competitor = transform;
		hashIds = GetComponent<PlayerHashIds>();
		competitorAnimator = competitor.GetComponent<Animator>();
		// Relies on the model's child order: child 2 is the hip and child 1 carries the renderer.
		playerHip = transform.GetChild(2);
		pShadow = transform.FindChild("Shadow");
		playerRenderer = transform.GetChild(1).GetComponent<Renderer>();
	}
	
    void LateUpdate () {
		int animState = competitorAnimator.GetCurrentAnimatorStateInfo(0).nameHash;
		float timeState = competitorAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
		float flagShoot = timeState % 1;
		
		Vector3 p = competitor.position;
		// Recomputed every frame, so the keeper always leans toward the ball's current x; a ball
		// to the left gives -multip.
		jumpAgg = Mathf.Sign(ball.position.x - p.x) * multip;     
       	if(animState == hashIds.catchleft && timeState < 0.18f) {
    		// During the first 18% of a side catch, x moves jumpAgg*100 units per second (0.03
    		// gives 3 per second) and y rises in proportion to the target's height.
    		competitor.position = new Vector3(p.x + jumpAgg * Time.deltaTime * 100, p.y + Mathf.Abs(jumpAgg) * Time.deltaTime * 30 * catchTarget.y, p.z);
		}
		else if(animState == hashIds.catchright && timeState < 0.18f) {
    		competitor.position = new Vector3(p.x + jumpAgg * Time.deltaTime * 100, p.y + Mathf.Abs(jumpAgg) * Time.deltaTime * 30 * catchTarget.y, p.z);
		} 
		else if(animState == hashIds.catchhigh && timeState < 0.4f) {
    		// High catch: rises 2 units per second for the first 20% of the clip, then sinks at
    		// the same rate until 40%, never below zero.
    		competitor.position = new Vector3(p.x + (jumpAgg+0.005f) * Time.deltaTime * 100, Mathf.Max(0, p.y + (timeState < 0.4f ? (timeState < 0.2f ? 0.02f : -0.02f) : 0) * Time.deltaTime * 100), p.z);
		}
		else if(animState == hashIds.catchit && timeState < 0.5f) {
    		competitor.position = new Vector3(p.x + (jumpAgg+0.005f) * Time.deltaTime * 100, p.y, p.z);
		}
		else {
			// Outside those windows the keeper falls at 2 units per second and is snapped to
			// exactly 0 once on the ground.
			p = competitor.position;
			if(p.y > 0) {
    			competitor.position = new Vector3(p.x, Mathf.Max(0, p.y - 0.02f * Time.deltaTime * 100), p.z);			
			}
			else {
    			competitor.position = new Vector3(p.x, 0, p.z);			
			}
		}
		
		if(animState == hashIds.direct) {
			if(timeState < 0.5f) {
    			// Steps back along -Z at 0.5 units per second for the first half of the direct
    			// clip, then clears the bool so the Animator can leave the state.
    			competitor.position += Vector3.back * 0.005f * Time.deltaTime * 100;	
			}
			else {
				competitorAnimator.SetBool("direct", false);
			}
		}
		
        // Keeps the shadow just above the ground, under the hip.
        pShadow.position = new Vector3(playerHip.position.x, 0.02f, playerHip.position.z);
    }
	
	public void Execute(string action, float far, Vector3 target) {
		int animState = competitorAnimator.GetCurrentAnimatorStateInfo(0).nameHash;
		float timeState = competitorAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
		float tLength = competitorAnimator.GetCurrentAnimatorStateInfo(0).length;
		float flagShoot = timeState % 1;
		
		// All action bools are cleared first, so only the requested one is true afterwards.
		competitorAnimator.SetBool("catchleft", false);
		competitorAnimator.SetBool("catchright", false);
		competitorAnimator.SetBool("catch", false);
		competitorAnimator.SetBool("catchhigh", false);
		competitorAnimator.SetBool("direct", false);
		// Advances the current state by (1.99 - fraction) clip lengths; at fraction 0.3 it moves
		// 1.69 lengths on, to the 0.99 point of a later loop.
		competitorAnimator.Update((1.99f - flagShoot) * tLength);
		
		competitorAnimator.SetBool(action, true);
		
		jumpAgg = far;
		// A new random step size between 0.023 and 0.032 varies the reach of each save.
		multip = Random.Range(0.023f, 0.032f);
		catchTarget = target;
	}
	
	public void KeepBall() {
		int animState = competitorAnimator.GetCurrentAnimatorStateInfo(0).nameHash;
		// Only an idle keeper reacts; a running action is left alone.
		if(animState == hashIds.keeperidle) {
			Execute("catch", 0, Vector3.zero);
		}
	}
}
