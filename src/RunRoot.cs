/*
 * Keeps the run's ScoreVo and acts on the player and the map: it adds points, refills pushes to
 * MaxPushCount and then updates the player's slider, zeroes the player's velocity, shifts the map
 * down 1136 per move, and ends a run by deactivating the player.
 */
using UnityEngine;
public class RunRoot : MonoBehaviour
{
	public ScoreVo scoreVo = new ScoreVo ();
	public Player player;
	public Transform map;
	private float startTime;

	public void putScore (int score)
	{
		scoreVo.score += score;
	}

	public void StartTime ()
	{
		startTime = Time.time;
	}

	public void ResetPush ()
	{
		scoreVo.PushCount = scoreVo.MaxPushCount;
		player.setSlider ();
	}

	public void MakePositionFix ()
	{
		player.GetComponent<Rigidbody> ().velocity = Vector3.zero;
	}

	public void move ()
	{
		Vector3 pos = map.localPosition;
		pos.y -= 1136f;
		map.localPosition = pos;
	}

	public void DoFail ()
	{
		player.gameObject.SetActive (false);
	}
}
