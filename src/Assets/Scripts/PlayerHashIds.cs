/*
 * Computes integer hashes of "Base." animator state paths once in Awake and keeps them in public
 * fields, so other code can compare them with Animator state hashes instead of hashing strings.
 * Every field reads zero until Awake has run.
 */
using UnityEngine;

public class PlayerHashIds : MonoBehaviour {
	public int run;
	public int jump;
	public int samba;
	public int shoot;
	public int wait;
	public int freewait;
	public int tackle;
	public int turn;
	public int trip;
	public int standup;
	public int idle;
	public int kick;
	public int rungo;
	public int catchit;
	public int catchhigh;
	public int catchleft;
	public int catchright;
	public int direct;
	public int playeridle;
	public int keeperidle;
	
	/// <summary>
	/// Awake runs before any Start in the scene, so reads made from Start see the filled-in hashes.
	/// </summary>
	void Awake () {
		run = Animator.StringToHash("Base.run");
		jump = Animator.StringToHash("Base.jump");
		samba = Animator.StringToHash ("Base.samba");
		shoot = Animator.StringToHash ("Base.shoot");
		wait = Animator.StringToHash ("Base.wait");
		freewait = Animator.StringToHash ("Base.freewait");
		tackle = Animator.StringToHash ("Base.tackle");
		turn = Animator.StringToHash ("Base.turn");
		trip = Animator.StringToHash ("Base.trip");
		standup = Animator.StringToHash ("Base.standup");
		idle = Animator.StringToHash ("Base.idle");
		kick = Animator.StringToHash ("Base.kick");
		rungo = Animator.StringToHash ("Base.rungo");
		// Some field names differ from their state names: catchit hashes "catch", catchleft and
		// catchright hash the jumpcatch states.
		catchit = Animator.StringToHash ("Base.catch");
		catchhigh = Animator.StringToHash ("Base.catchhigh");
		catchleft = Animator.StringToHash ("Base.jumpcatchLeft");
		catchright = Animator.StringToHash ("Base.jumpcatchRight");
		direct = Animator.StringToHash ("Base.direct");
		playeridle = Animator.StringToHash ("Base.playeridle");
		keeperidle = Animator.StringToHash ("Base.keeperidle");
	}
}
