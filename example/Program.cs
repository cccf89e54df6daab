// Builds in code the scene that Unity would load, and stands in for the engine's loop,
// its triggers and the player's taps with typed commands.
using System;
using UnityEngine;
using UnityEngine.UI;
public class Program
{
	/// <summary>
	/// Sets the parent and the active state before any component exists, so an inactive start sends
	/// OnDisable to none of them; components added later still get Awake from AddComponent.
	/// </summary>
	static GameObject Make (string name, Transform parent = null, bool active = true)
	{
		var go = new GameObject (name);
		go.transform.parent = parent;
		go.SetActive (active);
		return go;
	}

	/// <summary>
	/// Starts a new scene on each call, so a second call drops every object and pending wait of the
	/// first. The player object stays inactive until all its fields are set, so the OnEnable it
	/// gets on activation finds them in place.
	/// </summary>
	public static Player Build ()
	{
		Engine.NewScene ();
		// GameApp's Awake publishes it as GameApp.SP, which Main and the tests read.
		var app = Make ("GameApp").AddComponent<GameApp> ();
		var root = app.runRoot = Make ("RunRoot").AddComponent<RunRoot> ();
		root.gameObject.AddComponent<AudioSource> ();
		root.map = Make ("map").transform;
		// ResetPush copies this cap into PushCount; the tests expect 3 after a wall hit.
		root.scoreVo.MaxPushCount = 3;
		var ui = app.uiManager = Make ("UIManager").AddComponent<UIManager> ();
		ui.mainUI = Make ("MainUI").AddComponent<MainUI> ();
		ui.mainUI.pushBuff = ui.mainUI.gameObject.AddComponent<Slider> ();
		ui.speedUP = Make ("speedUP", null, false).AddComponent<RectTransform> ();
		ui.speedLine = Make ("speedLine", null, false);
		ui.dragonEye = Make ("dragonEye", null, false);
		var audio = Make ("AudioManager").AddComponent<AudioManager> ();
		audio.gameObject.AddComponent<AudioSource> ();
		// AudioManager looks clips up by these names.
		foreach (var sound in new[] { "se_speedup", "se_fly", "se_die", "se_getgold", "se_wudi", "cv_wall" }) {
			audio.clips.Add (new AudioClip { name = sound });
		}

		var go = Make ("Player", null, false);
		go.AddComponent<Rigidbody> ();
		var player = root.player = go.AddComponent<Player> ();
		player.Actorpreb = Make ("Actor", go.transform, false).AddComponent<Animator> ();
		Make ("Trail", go.transform).AddComponent<TrailRenderer> ();
		for (var i = 0; i < 3; i++) {
			player.colliders.Add (Make ("collider" + i, go.transform));
		}
		player.effCollision = Make ("effCollision", go.transform);
		player.effmagnet = Make ("effmagnet", go.transform);
		player.pushSlider = Make ("pushSlider").AddComponent<Slider> ();
		player.orgPostion = Make ("orgPostion").AddComponent<RectTransform> ();
		player.SPD = new Vector2 (6, 12);
		player.curveRateDx = 0.5f;
		player.CoinCount = 5;
		player.pushdownLimitTime = 5;
		go.SetActive (true);
		return player;
	}

	public static void Main ()
	{
		var player = Build ();
		for (string line; (line = Console.ReadLine ()) != null;) {
			var words = line.Split (' ');
			switch (words[0]) {
			case "login":
				player.logined = true;
				break;
			// Without a whole number the guard fails and the help text prints; a count of zero or
			// less steps nothing but still prints the state.
			case "step" when words.Length > 1 && int.TryParse (words[1], out var steps):
				for (var i = 0; i < steps; i++) {
					Engine.Step ();
				}
				break;
			case "hit" when words.Length > 1:
				// The collider takes NAME from its new object, which stays in the scene.
				player.SendMessage ("OnTriggerEnter", Make (words[1]).AddComponent<Collider> ());
				break;
			case "tap":
				player.CutScore ();
				break;
			case "push":
				player.setPush (true);
				player.SetIsImmune (true);
				break;
			case "continue":
				player.isContinus = true;
				// Sets the flag, then activates as start does; an already active player gets no
				// OnEnable.
				goto case "start";
			case "start":
				player.gameObject.SetActive (true);
				break;
			default:
				Console.WriteLine ("commands: login, step N, hit NAME, tap, push, start, continue");
				// Skips the state line for unknown input.
				continue;
			}
			var score = GameApp.SP.runRoot.scoreVo;
			var pos = player.transform.localPosition;
			Console.WriteLine ($"x {pos.x} y {pos.y} score {score.score} PushDown {score.PushDown} PushCount {score.PushCount} "
				+ $"buff {GameApp.SP.uiManager.mainUI.pushBuff.value} map {GameApp.SP.runRoot.map.localPosition.y} active {player.gameObject.activeSelf}");
		}
	}
}
