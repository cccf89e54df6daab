/*
 * Checks the player's behaviour in scripted runs. xUnit makes a new instance for each test, so the
 * field initializers build a fresh scene through Program.Build every time. Tests then advance time
 * with Engine.Step, 0.02 s a step, and fake contacts by sending OnTriggerEnter with a collider of
 * a chosen name. Falling logs in, runs five steps and hits Limit_L to start a fall.
 */
using UnityEngine;
using Xunit;
// One class: the engine stand-in's state is static, so these must not run in parallel.
public class PlayerTests
{
	/// <summary>
	/// Must stay first: the next two fields read GameApp.SP, which Build sets, and C# runs field
	/// initializers in order.
	/// </summary>
	Player player = Program.Build ();
	ScoreVo score = GameApp.SP.runRoot.scoreVo;
	UIManager ui = GameApp.SP.uiManager;

	static void Steps (int count)
	{
		for (var i = 0; i < count; i++) {
			Engine.Step ();
		}
	}

	void Hit (string name) => player.SendMessage ("OnTriggerEnter", new GameObject (name).AddComponent<Collider> ());

	Vector3 Pos => player.transform.localPosition;

	void Falling ()
	{
		player.logined = true;
		Steps (5);
		Hit ("Limit_L");
	}

	bool Playing (string state) => player.GetComponentInChildren<Animator> ().GetCurrentAnimatorStateInfo (0).IsName ("Base Layer." + state);

	[Fact]
	public void RunWaitsForLogin ()
	{
		Hit ("Limit_R");
		Steps (10);
		// Before login only x moves: -60 is ten steps of the SPD.x of 6 set in Build, with no fall
		// and no score.
		Assert.Equal ((-60f, 0f, 0), (Pos.x, Pos.y, score.score));
		Falling ();
		Steps (2);
		// The two steps after Limit_L give -10 in y and 1 point each.
		Assert.Equal ((-20f, 2), (Pos.y, score.score));
	}

	[Fact]
	public void SpeedsUpAfterLimit ()
	{
		Falling ();
		Steps (1240);
		Assert.False (ui.speedUP.gameObject.activeSelf);
		Steps (20);
		var before = score.score;
		Steps (1);
		Assert.Equal (2, score.score - before);
		Assert.True (ui.speedUP.gameObject.activeSelf);
		Steps (1250);
		Assert.Equal (2 * 1251, score.score - before);
	}

	[Fact]
	public void WallTurnsRoundAndRefillsBrakes ()
	{
		Hit ("right");
		Hit ("right");
		Steps (1);
		Assert.Equal (-6f, Pos.x);
		Assert.True (player.effCollision.activeSelf);
		Assert.Equal ((3, 1f), (score.PushCount, player.pushSlider.value));
		Steps (10);
		Assert.False (player.effCollision.activeSelf);
	}

	[Fact]
	public void FoodScoresAndChargesPush ()
	{
		for (var i = 0; i < player.PushDownMax; i++) {
			Hit ("Food");
		}
		// Each Food adds 5 points and PushDown stops at 10; while pushing, Food still scores but
		// charges nothing.
		Assert.Equal ((50, 10, 1f), (score.score, score.PushDown, ui.mainUI.pushBuff.value));
		player.setPush (true);
		Hit ("Food");
		Assert.Equal ((55, 10), (score.score, score.PushDown));
	}

	[Fact]
	public void ObstacleEndsRunUnlessImmune ()
	{
		player.SetIsImmune (true);
		Hit ("bat");
		Assert.True (player.gameObject.activeSelf);
		player.SetIsImmune (false);
		Hit ("obstacle3");
		Assert.False (player.gameObject.activeSelf);
	}

	[Fact]
	public void TapBrakesOnlyWithBrakeLeft ()
	{
		Falling ();
		Steps (1);
		player.CutScore ();
		Assert.Equal ((1, -10f), (score.score, Pos.y));
		Hit ("left");
		player.CutScore ();
		var body = player.GetComponent<Rigidbody> ();
		Assert.Equal ((0, 2, 10f), (score.score, score.PushCount, body.drag));
		Assert.True (Playing ("fly"));
		// The tap used a push and the point and set drag to 10. y then holds at -10 for 18 steps
		// and falls on the 19th, with drag back at 1.
		Steps (18);
		Assert.Equal (-10f, Pos.y);
		Steps (1);
		Assert.Equal ((-20f, 1f), (Pos.y, body.drag));
		Steps (32);
		Assert.True (Playing ("jump"));
	}

	[Fact]
	public void PushDashesDownInZigzag ()
	{
		player.setPush (true);
		player.SetIsImmune (true);
		player.effmagnet.SetActive (true);
		ui.speedLine.SetActive (true);
		ui.dragonEye.SetActive (true);
		var pdx = player.pdx;
		for (var i = 1; i <= 100; i++) {
			Steps (1);
			// Each push step drops y by 20 and adds 2 points, while x zigzags within 30 plus pdx.
			Assert.InRange (Pos.x, -30 - pdx, 30 + pdx);
			Assert.Equal ((-20f * i, 2 * i), (Pos.y, score.score));
		}
		Steps (151);
		// By 251 steps the push has ended and its effects are off; immunity still blocks obstacle0
		// here, but not 101 steps later.
		Assert.False (player.isPush || player.effmagnet.activeSelf || ui.speedLine.activeSelf || ui.dragonEye.activeSelf);
		Hit ("obstacle0");
		Assert.True (player.gameObject.activeSelf);
		Steps (101);
		Hit ("obstacle0");
		Assert.False (player.gameObject.activeSelf);
	}

	[Fact]
	public void MapMovesAScreenPer1136 ()
	{
		player.setPush (true);
		var map = GameApp.SP.runRoot.map;
		Steps (56);
		Assert.Equal (0f, map.localPosition.y);
		Steps (58);
		// After 56 steps the map is still at 0; by 114 it has moved two screens, 2 × -1136.
		Assert.Equal (-2272f, map.localPosition.y);
	}

	[Fact]
	public void StartAndContinueAfterFail ()
	{
		Falling ();
		Steps (3);
		Hit ("Food");
		Hit ("obstacle1");
		player.gameObject.SetActive (true);
		Assert.Equal ((0f, 0f, 0), (Pos.x, Pos.y, score.PushDown));
		Steps (6);
		Hit ("Limit_R");
		Steps (2);
		Hit ("obstacle2");
		player.isContinus = true;
		player.gameObject.SetActive (true);
		Steps (1);
		Assert.Equal (-30f, Pos.y);
	}
}
