/*
 * Drives one opponent runner's animator, movement, shadow and action balloon. ReTarget picks a
 * random action from 0 to 2 and shows the matching texture region on the balloon. LateUpdate
 * starts a tackle or kick once the runner is within 4.2 units of the world origin in the rungo
 * state. Barage overrides this with action 3, running to an aim point; on arrival the action
 * becomes 4 and the runner waits facing the camera. HoldResume pauses and resumes the animator,
 * and on resume turns action 4 into a block. Awake relies on child 1 holding the body renderer,
 * child 2 the hip, a child named "Shadow", and a "Main Camera" object carrying Game.
 */
using UnityEngine;

public class Competitor : MonoBehaviour {

    Transform competitor;               //CompetitorTransform
    PlayerHashIds hashIds;              //Hashes of animator's states    
    Animator playerAnimator;
    Animator competitorAnimator;
    bool competitorInAction = false;
    Transform playerHip;
    Renderer playerRenderer;
    bool paused = false;
    public Renderer balloon;
    Transform balloonT;
	
    Transform camT;
    public Vector3 target = Vector3.zero;
    Transform pShadow;
    Renderer shadowRenderer;
    
    /// <summary>
    /// 0 tackle, 1 kick and 2 pause come from ReTarget; 3 is running to target after Barage; 4 is
    /// waiting after reaching it.
    /// </summary>
    public int intendedAction = 0;
    Game game;   
    bool bShown = false;
    void Awake () 
    {
        balloonT = balloon.transform;
        competitor = transform;        
        hashIds = GetComponent<PlayerHashIds>();        
        competitorAnimator = competitor.GetComponent<Animator>();
        playerHip = transform.GetChild(2);
        pShadow = transform.FindChild("Shadow");
        shadowRenderer = pShadow.GetComponent<Renderer>();
        playerRenderer = transform.GetChild(1).GetComponent<Renderer>();
        camT = GameObject.Find("Main Camera").transform;
        game = camT.GetComponent<Game>();        
    }

    public void ReTarget() // action assigned with balloon
    {
        bShown = true;
        balloon.enabled = bShown;
        competitorInAction = false;
        paused = false;
        intendedAction = Random.Range(0, 3);
        switch (intendedAction)
        {
            case 0:
                balloon.material.mainTextureOffset = new Vector2(0.5f, 0.5f);//TACKLE
                break;
            case 1:
                balloon.material.mainTextureOffset = new Vector2(0.0f, 0.5f);//KICK
                break;
            case 2:
                balloon.material.mainTextureOffset = new Vector2(0.0f, 0.0f);//PAUSE
                break;
        }
        float dist = Game.distance;
        // Only past distance 50, and only on the balloon texture, not on intendedAction: at
        // distance 100 the bound is 5, so there is a 1 in 5 chance; from 180 upward the bound
        // floors at 1 and it always happens.
        if (dist > 50f && Random.Range(0, (int)Mathf.Max(1f, 10f - dist / 20f)) == 0)
        {
            balloon.material.mainTextureOffset = new Vector2(0.5f, 0.0f);//TACK
        }
    }


    void LateUpdate () 
    {            
		int cs = competitorAnimator.GetCurrentAnimatorStateInfo(0).nameHash;
        float oldTime = competitorAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        float oldLength = competitorAnimator.GetCurrentAnimatorStateInfo(0).length;
        // Looping states report normalizedTime above 1, so the remainder gives the progress within
        // the current cycle.
        float oldProg = oldTime % 1f;
        if (cs == hashIds.rungo)
        {
            if (competitor.position.z > 0f)
            {
                competitor.LookAt(target);
            }
        }  
        if (intendedAction == 3 && cs == hashIds.run)
        {
            competitor.LookAt(target);
            // 0.03 × 100 gives 3 units per second, independent of frame rate.
            competitor.Translate(Vector3.forward * 0.03f * Time.deltaTime * 100f, Space.Self);
        }
        if (intendedAction == 3)
        {
            if ((competitor.position - target).magnitude < 0.05f)
            {
                intendedAction = 4;
                paused = true;
                    
                // Advances the animator by (1.6 − oldProg) state lengths in seconds, e.g. from
                // progress 0.3 that is 1.3 lengths, to 0.6 into the next cycle, before the wait
                // flag is set.
                competitorAnimator.Update((1.6f - oldProg) * oldLength);
                competitorAnimator.SetBool("wait", paused);
            }
        }
        
        if (intendedAction == 4)
        {
            competitor.LookAt(new Vector3(camT.position.x, 0, camT.position.z));
        }
        
        // Actions only trigger near the world origin, and only once per ReTarget, because
        // competitorInAction stays set until the next ReTarget or Barage.
        if ((competitor.position - Vector3.zero).magnitude < 4.2f)
        {            
            if (!competitorInAction && cs == hashIds.rungo)
            {
                switch (intendedAction)
                {
                    case 0: //TACKLE                            
                        competitorAnimator.SetBool("tackle", true);                      
                        competitorInAction = true;
                        break;
                    case 1: //KICK                            
                        competitorAnimator.SetBool("kick", true);                      
                        competitorInAction = true;                        
                        break;
                    case 2:
                        //PAUSE
                        competitorInAction = true;
                        break;
                }                
            }            
        }
        // When no action is running, any state other than rungo and trip is pushed to 98% of its
        // following cycle, so the runner does not linger there.
        if (!competitorInAction && cs != hashIds.rungo && cs != hashIds.trip && !paused)
        {                  
            competitorAnimator.Update((1.98f - oldProg) * oldLength);
        }
        if (competitorInAction)
        {            
            if (cs == hashIds.kick || (cs == hashIds.tackle && oldProg > 0.3f))
            {                
                if (oldProg >= 0f && cs!=hashIds.run)
                {
                    // Moves 0.015 × 200 = 3 units per second straight toward target during a kick,
                    // or during a tackle once its cycle is past 30%.
                    competitor.position += (target - competitor.position).normalized * 0.015f * Time.deltaTime * 200f;
                }
            }
        }
        // Reported every frame the runner remains behind the camera's z.
        if (competitor.position.z < camT.position.z)
        {
            game.PutCompInQueue(gameObject);
        }
        // The shadow follows the hip projected onto the ground and is drawn only within 25 units
        // of the camera.
        pShadow.position = new Vector3(playerHip.position.x,0.01f,playerHip.position.z);
        shadowRenderer.enabled = (playerHip.position - camT.position).magnitude < 25f;
        // The balloon shows only for actions 0–2 between z 5 and 20 while not paused, and is
        // toggled only when that changes.
        bool shown = intendedAction < 3 && competitor.position.z > 5 && competitor.position.z < 20 && !paused;
        if (bShown != shown)
        {
            bShown = shown;
            balloon.enabled = bShown;
        }
        // Turns the balloon to face the camera each frame.
        balloonT.rotation = Quaternion.LookRotation(camT.position - balloonT.position);
    }

    /// <summary>
    /// Clears every action flag and sets runcont. Setting competitorInAction stops LateUpdate from
    /// starting a tackle or kick, and from skipping the run cycle, while the runner heads for aim.
    /// </summary>
    public void Barage(Vector3 aim)
    {       
        intendedAction = 3;                        
        target = aim;
        competitorAnimator.SetBool("idle", false);
        competitorAnimator.SetBool("wait", false);
        competitorAnimator.SetBool("tactic", false);
        competitorAnimator.SetBool("kick", false);
        competitorAnimator.SetBool("trip", false);
        competitorAnimator.SetBool("tackle", false);
        
        competitorAnimator.SetBool("runcont", true);      
        bShown = false;
        balloon.enabled = false;
        competitorInAction = true;
    
    }

    /// <summary>
    /// cnt is mixed with the whole seconds of Time.time, so runners held together pick different
    /// hold poses; poses are set only beyond z 10.
    /// </summary>
    public void HoldResume(bool hold,int cnt)
    {        
        if (hold != paused)
        {
            if (!hold)
            {                
                float oldTime = competitorAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                float oldLength = competitorAnimator.GetCurrentAnimatorStateInfo(0).length;
                float oldProg = oldTime % 1f;
                competitorAnimator.SetBool("idle", hold);
                competitorAnimator.SetBool("runcont", hold);
                competitorAnimator.SetBool("tactic", hold);
                competitorAnimator.SetBool("wait", hold);
                competitorAnimator.SetBool("blockleft", false);
                competitorAnimator.SetBool("blockright", false);
                // A runner waiting after Barage resumes with a small random skip to stagger
                // timing, blocks toward its own side 95% of the time, and then tackles along its
                // current x.
                if (intendedAction == 4)
                {                    
                    competitorAnimator.Update((1.98f - oldProg - Random.Range(0.01f, 0.1f)) * oldLength);
                    if (competitor.position.x <= 0)
                    {
                        if (Random.Range(0f, 10f) < 9.5f)
                            competitorAnimator.SetBool("blockleft", true);
                    }
                    else
                    {
                        if (Random.Range(0f, 10f) < 9.5f)
                            competitorAnimator.SetBool("blockright", true);
                    }                    
                    target = new Vector3(competitor.position.x, 0f, 0f);                    
                    intendedAction = 0;
                }
                else
                {
                    competitorAnimator.Update((1.98f - oldProg) * oldLength);
                }
            }
            else
            {
                if (competitor.position.z > 10)
                {
                    switch ((cnt + (int)Time.time) % 3)
                    {
                        case 0:
                            competitorAnimator.SetBool("idle", hold);
                            break;
                        case 1:
                            competitorAnimator.SetBool("wait", hold);
                            break;
                        case 2:
                            competitorAnimator.SetBool("tactic", hold);
                            break;
                    }
                }
            }
        }
        // Assigned even when unchanged, so LateUpdate always sees the latest hold state.
        paused = hold;
    }

}
