/*
 * Moves a Unity character that zigzags sideways between walls while sliding downward, adding score
 * on each physics step. OnEnable spawns a fresh copy of the animator, resets state and polls until
 * `logined` before play starts. FixedUpdate runs one of two movement modes: normal MovePos, or
 * MovePush, a timed boost that swings around the centre and falls at a fixed speed. A lock set by
 * CutScore pauses normal movement for a countdown. Trigger hits, matched by object name, cause
 * failure, collect coins toward the boost meter, or bounce off walls by flipping direction.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
public class Player : MonoBehaviour
{
	public Animator Actorpreb;
	/// <summary>
	/// Runtime clone of Actorpreb, replaced each time the component is enabled.
	/// </summary>
	private Animator Actor;
	public GameObject effCollision;
	public GameObject effmagnet;
	public Slider pushSlider;
	public List<GameObject> colliders = new List<GameObject> ();
	public Vector2 SPD = Vector2.zero;
	/// <summary>
	/// Per-step displacement: x is SPD.x with its sign as direction, y is the downward step
	/// (|SPD.y| - MoveAngeleFactor) * rate. For example, SPD.y 10, factor 2 and rate 1.5 give 12
	/// per fixed step.
	/// </summary>
	private Vector2 vec = Vector2.zero;
	[Range(0.0f,9.0f)]
	public float MoveAngeleFactor = 2.0f;
	[Range(10.0f,100.0f)]
	public float speedUPLimit = 25;
	[Range (0.01f, 3.0f)]
	public float curveRateDx;
	[Range(1,25)]
	public int CoinCount;
	[Range(5,30)]
	public int PushDownMax = 10;

	private float rate = 1;
	[Range (1.0f, 40.0f)]
	public float pdx = 6.6f;
	[Range (5.0f, 50.0f)]
	public float pushdownSpeed = 20.0f;
	private float begin;
	private bool isPlay;
	/// <summary>
	/// Name of the last wall trigger hit, so touching the same side again does not flip direction
	/// twice.
	/// </summary>
	private string lastName = string.Empty;
	private bool canDown;
	[HideInInspector]
	public bool logined;
	public RectTransform orgPostion;

	[HideInInspector]
	public bool isPush;
	[HideInInspector]
	public bool isContinus;
	/// <summary>
	/// Fixed steps left before a lock set by setLock is released.
	/// </summary>
	int countDown = 0;
	private float playTime;
	bool Isimmune = false;
	[Range (5.0f, 15.0f)]
	public float pushdownLimitTime;
	private float pushdownTime;
	private bool isLock;

	private void OnEnable ()
	{
		// Destroys the previous clone so that re-enabling never leaves two actors.
		if (Actor != null) {
			Destroy (Actor.gameObject);
		}

		Actor = Instantiate (Actorpreb);
		Actor.gameObject.SetActive (true);
		Actor.transform.parent = Actorpreb.transform.parent;
		Actor.transform.localScale = Actorpreb.transform.localScale;
		Actor.transform.localPosition = Actorpreb.transform.localPosition;

		valueReset ();
		showColliderAction (0);
		StartCoroutine (checkLogin ());
	}
	void valueReset ()
	{
		// When isContinus is set, one reset is skipped and the flag is cleared, so position, speed
		// and push state carry over.
		if (isContinus) {
			isContinus = false;
			return;
		}
		vec.x = SPD.x;
		vec.y = Mathf.Abs (SPD.y) - MoveAngeleFactor;
		rate = 1;
		isPlay = false;
		canDown = false;
		playTime = 0;
		this.transform.localPosition = orgPostion.localPosition;
		effCollision.SetActive (false);
		effmagnet.SetActive (false);

		pushdownTime = 0;
		GameApp.SP.runRoot.scoreVo.PushDown = 0;
		GameApp.SP.uiManager.mainUI.setPushBuff (0);
		isPush = false;
		Isimmune = false;
		Actor.Play ("run");

		begin = 0f;
		TrailReset ();
	}
	/// <summary>
	/// Turns on only colliders[k]; an index outside the list turns all of them off.
	/// </summary>
	private void showColliderAction(int k) {

		for (var i = 0; i < colliders.Count; i++) {
			if (i == k) {
				colliders[i].SetActive(true);
			} else {
				colliders[i].SetActive(false);
			}
		}
	}
	public void ChangeNormalState ()
	{
		Actor.Play ("run");
	}

	private IEnumerator checkLogin ()
	{
		// Checks every 0.1 s; play and the run timer start once `logined` is true, then the
		// coroutine ends.
		while (true) {
			yield return new WaitForSeconds (0.1f);
			if (logined) {
				isPlay = true;
				GameApp.SP.runRoot.StartTime ();
				break;
			}
		}
	}

	void FixedUpdate ()
	{
		// With setLock's value of 20, back() runs when the count reaches 1, which is 19 steps
		// later.
		if (countDown > 0) {
			countDown--;
			if (countDown == 1) {
				back ();
			}
		}
		if (isPush) {
			// While pushing, any lock is released at once, so push movement never freezes.
			if (isLock) {
				back ();
			}
				
			MovePush ();
		} else {
			if (isLock) {
				return;
			}

			MovePos ();
		}
		CheckAnimationState ();
	
        // Every 1136 local units of vertical travel, runRoot.move is called and the reference
        // point is rebased.
        if (Mathf.Abs(this.transform.localPosition.y - begin) >= 1136f)
        {
            reset();
            begin = this.transform.localPosition.y;
        }
    }

	public void setSpeed(float ratio) {
		if (rate == 0) {
			rate = 1;
		}
		rate = ratio;
		vec.x = SPD.x * ratio;
		vec.y = (Mathf.Abs (SPD.y) - MoveAngeleFactor) * rate;
		AudioManager.Instance.Play ("se_speedup");
        GameApp.SP.uiManager.speedUP.gameObject.SetActive(true);
    }

	public void CutScore ()
	{
		// All four conditions must hold; otherwise only the sound plays.
		if (GameApp.SP.runRoot.scoreVo.PushCount > 0 && logined && isPlay && canDown) {
			GameApp.SP.runRoot.scoreVo.PushCount--;
			GameApp.SP.runRoot.MakePositionFix();
			this.transform.GetComponent<Rigidbody> ().drag = 10;
			this.transform.GetComponent<Rigidbody> ().AddForce (2 * Vector3.up);
			setLock(); 

			// The penalty is vec.y * dt * 6, truncated toward zero.
			GameApp.SP.runRoot.scoreVo.score -= (int)(vec.y * Time.fixedDeltaTime * 6);
			AudioManager.Instance.Play ("se_fly");

			Actor.Play ("fly");
			showColliderAction (2);
		} else {
			AudioManager.Instance.Play ("se_fly");
		}
	}

    private void MovePos() {
		Vector3 pos = this.transform.localPosition;
		pos.x += vec.x;

		if (isPlay && canDown && logined) {
			pos.y -= vec.y;

			// Score per step is ceil(vec.y * dt * 5). For example, 8 * 0.02 * 5 = 0.8, which
			// rounds up to 1.
			GameApp.SP.runRoot.putScore (Mathf.CeilToInt (vec.y * Time.fixedDeltaTime * 5));

			playTime += Time.fixedDeltaTime;
			if (playTime > speedUPLimit) {
				rate += curveRateDx;
				setSpeed (rate);
				playTime = 0;
			}
		}

		// If the new x falls outside (-280, 280), the whole step is dropped, including the
		// vertical move.
		if (pos.x > -280 && pos.x < 280) {
			this.transform.localPosition = pos;
		}
		
		Vector3 scale = this.transform.localScale;
		// Mirrors the sprite: scale.x becomes the opposite sign of the horizontal direction.
		scale.x = -vec.x / Mathf.Abs (vec.x);
		this.transform.localScale = scale;
	}

	public void setPush (bool push)
	{
		isPush = push;
	}

	public void SetIsImmune (bool isImmune)
	{
		Isimmune = isImmune;
		showColliderAction (1);
	}

	void MovePush ()
	{
		Vector3 pos = this.transform.localPosition;
		playTime += Time.fixedDeltaTime;
		if (playTime > speedUPLimit) {
			rate += curveRateDx;
			setSpeed (rate);
			playTime = 0;
		}

		// Reverses pdx outside ±30, so the character swings back and forth around the centre
		// during a push.
		if (pos.x > 30) {
			pdx = -Mathf.Abs (pdx);
		} else if (pos.x < -30) {
			pdx = Mathf.Abs (pdx);
		}
			
		pos.x = pos.x + pdx;

		pushdownTime += Time.deltaTime;
		pos.y -= pushdownSpeed;

		// When the push time runs out, push mode ends, boost audio and visuals are switched off,
		// and immunity is cleared 2 s later through BackImmune.
		if (pushdownTime > pushdownLimitTime) {
			isPush = false;
			Invoke ("BackImmune", 2);
			pushdownTime = 0;
			AudioManager.Instance.RemoveLoopAudio ("bgm_wudi");
            GameApp.SP.runRoot.GetComponent<AudioSource> ().volume = 1;
            GameApp.SP.uiManager.speedLine.SetActive (false);
            GameApp.SP.uiManager.dragonEye.SetActive (false);
			effmagnet.SetActive (false);
		}

		this.transform.localPosition = pos;

		GameApp.SP.runRoot.putScore (Mathf.CeilToInt (pushdownSpeed * Time.fixedDeltaTime * 5));
		// The meter shows the remaining fraction; for example, 3 of 10 s gives 0.7.
		GameApp.SP.uiManager.mainUI.setPushBuffTime (1 - pushdownTime / pushdownLimitTime);
	}

	private void CheckAnimationState ()
	{
		AnimatorStateInfo animinfo = Actor.GetCurrentAnimatorStateInfo (0);
		// After a fly or gunqiu animation completes one cycle, the actor switches to jump.
		if (animinfo.IsName ("Base Layer.fly") || animinfo.IsName ("Base Layer.gunqiu")) {
			if (animinfo.normalizedTime >= 1.0f) {
				OnComplete ();
			}
		}		
	}
	void OnComplete ()
	{
		Actor.Play ("jump");
		showColliderAction (1);
	}
	void BackImmune ()
	{
		SetIsImmune (false);
	}
	public void setLock ()
	{
		countDown = 20;
		isLock = true;
	}
	public void back ()
	{
		isLock = false;
		this.GetComponent<Rigidbody> ().drag = 1;
	}

	private void OnTriggerEnter (Collider other)
	{
		if (other.name == "obstacle0" || other.name == "obstacle1" || other.name == "obstacle2" || other.name == "obstacle3" || other.name == "bat") {
			if (Isimmune) {
				return;
			}
            AudioManager.Instance.Play ("se_die");
			GameApp.SP.runRoot.DoFail ();
		} else if (other.name == "Food") {
			other.gameObject.SetActive (false);
			GameApp.SP.runRoot.putScore (CoinCount);

			if (isPush) {
				AudioManager.Instance.Play ("se_getgold");
				return;
			}
			// Each coin outside push mode adds to PushDown. Exactly at PushDownMax the special
			// sound plays, and counts past it play the normal sound again. The meter is count /
			// max, so 5/10 gives 0.5.
			GameApp.SP.runRoot.scoreVo.PushDown++;
            if (GameApp.SP.runRoot.scoreVo.PushDown == PushDownMax) {
                showColliderAction(1);
                AudioManager.Instance.Play("se_wudi");
            } else {
                AudioManager.Instance.Play ("se_getgold");
            }
            GameApp.SP.uiManager.mainUI.setPushBuff ((float)GameApp.SP.runRoot.scoreVo.PushDown / PushDownMax);

		} else if (other.name == "left" || other.name == "right") {
			// A repeat hit on the same wall is ignored until the other wall is touched.
			if (other.name == lastName) {
				return;
			}
			
			lastName = other.name;
			SPD.x = -SPD.x;
			vec.x = SPD.x;
			PlayEffectCollision ();
			AudioManager.Instance.Play ("cv_wall");
			GameApp.SP.runRoot.ResetPush ();
			Actor.Play ("gunqiu");
			showColliderAction (0);
		} else if (other.name == "Limit_L" || other.name == "Limit_R") {
			showColliderAction (0);
			if (isPlay) {
				AudioManager.Instance.Play ("se_fly");
				canDown = true;
				Actor.Play ("jump");
				showColliderAction (1);
			} else {
				if (other.name == lastName) {
					return;
				}
			
				lastName = other.name;
				SPD.x = -SPD.x;
				vec.x = SPD.x;
			}		
		}
	}

	public void setSlider ()
	{
		// The float cast avoids integer division, which would give 0 until the meter is full.
		pushSlider.value = (float)GameApp.SP.runRoot.scoreVo.PushCount / GameApp.SP.runRoot.scoreVo.MaxPushCount;
	}

	void OnDisable ()
	{

	}

	void reset ()
	{
		GameApp.SP.runRoot.move ();
	}

	void TrailReset ()
	{
		// Zeroing the trail, then restoring it after 0.05 s, keeps the jump back to the start
		// position from drawing a streak.
		GetComponentInChildren<TrailRenderer> ().time = 0;
		Invoke ("TrailReturn", 0.05f);
	}
	void TrailReturn ()
	{
		GetComponentInChildren<TrailRenderer> ().time = 0.8f;
	}

	void PlayEffectCollision ()
	{
		// Switching the effect off and then on restarts it even if it is already showing.
		effCollision.SetActive (false);
		effCollision.SetActive (true);
		Invoke ("PlayEffectReturn", 0.2f);
	}

	void PlayEffectReturn ()
	{
		effCollision.SetActive (false);
	}
}
