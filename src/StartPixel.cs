/*
 * Cycles a sprite through six color ids. Each ColorTo tween chains the next step through its
 * oncomplete callback, until Stop is called.
 */
using UnityEngine;

public class StartPixel : MonoBehaviour
{
    byte color_id;
    GameObject sprite;

    void Start()
    {
        if (transform.FindChild("Color") != null)
            sprite = transform.FindChild("Color").gameObject;
        else
            sprite = gameObject;
        Tween();
    }

    void Tween()
    {
        // color_id starts at 0, so the sequence runs 1, 2, 3, 4, 5, 0 and then repeats.
        if (color_id < 5)
            color_id++;
        else
            color_id = 0;
        iTween.ColorTo(sprite, iTween.Hash("color", Colors.instance.colors[Colors.instance.ColorById(color_id)], "time", 0.2f, "oncompletetarget", this.gameObject, "oncomplete", "Tween"));
    }

    public void Stop()
    {
        // Stops tweens on this object and its children, which covers a "Color" child. Removing the
        // component then prevents the chain from restarting.
        iTween.Stop(this.gameObject, true);
        Destroy(this.gameObject.GetComponent<StartPixel>());
    }
}
