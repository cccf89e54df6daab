/*
 * Holds the scene's RunRoot and UIManager, and publishes itself as SP once Awake runs.
 */
using UnityEngine;
public class GameApp : MonoBehaviour
{
	public static GameApp SP;
	public RunRoot runRoot;
	public UIManager uiManager;

	void Awake ()
	{
		SP = this;
	}
}
