/*
 * On Start, tweens the object over 0.1 s to its own current local position.
 */
using UnityEngine;

public class MyiTweenInit : MonoBehaviour {

    public Vector2 start_pos;
	// Use this for initialization
	void Start ()
    {

        iTween.MoveTo(this.gameObject, iTween.Hash("x", this.transform.localPosition.x, "y", this.transform.localPosition.y, "time", 0.1f, "islocal", true));
       
	}
}
