/*
 * Tints this object's tk2dSprite in Start with the Colors entry named by get_color.
 */
using UnityEngine;

public class GetColorScript:MonoBehaviour 
{
	public string get_color = "Green";

    private void Start()
    {
        GetComponent<tk2dSprite>().color = Colors.instance.colors[get_color];
    }
}
