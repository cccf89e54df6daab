/*
 * Both setters write the same slider, so push charge and buff time share one bar.
 */
using UnityEngine;
using UnityEngine.UI;
public class MainUI : MonoBehaviour
{
	public Slider pushBuff;

	public void setPushBuff (float value)
	{
		pushBuff.value = value;
	}

	public void setPushBuffTime (float value)
	{
		pushBuff.value = value;
	}
}
