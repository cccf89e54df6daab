/*
 * Holds the main UI and the speed-up, speed-line and eye objects for other code to show or hide.
 */
using UnityEngine;
public class UIManager : MonoBehaviour
{
	public MainUI mainUI;
	public RectTransform speedUP;
	public GameObject speedLine;
	public GameObject dragonEye;
}
