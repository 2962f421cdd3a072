// Stand-in for the editor's ColorPicker (colour wheel): no wheel is drawn; Pick(c) sends
// "OnSetColor" with c to receiver while the picker is enabled (logged either way).
// Test-facing: Pick(Color). Host command `pick R G B` calls it.
using UnityEngine;

public class ColorPicker : MonoBehaviour
{
	public GameObject receiver;

	public void Pick(Color c)
	{
		if (!enabled)
		{
			Debug.Log("ColorPicker: disabled, ignored " + c);
			return;
		}
		if (receiver == null)
		{
			Debug.Log("ColorPicker: no receiver for " + c);
			return;
		}
		Debug.Log("ColorPicker: OnSetColor " + c);
		receiver.SendMessage("OnSetColor", c);
	}
}
