using UnityEngine;

public class StartPixel : MonoBehaviour
{
    byte i;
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
        if (i < 5)
            i++;
        else
            i = 0;
        iTween.ColorTo(sprite, iTween.Hash("color", Colors.instance.colors[Colors.instance.ColorById(i)], "time", 0.2f, "oncompletetarget", this.gameObject, "oncomplete", "Tween"));
    }

    public void Stop()
    {
        iTween.Stop(this.gameObject, true);
        Destroy(this.gameObject.GetComponent<StartPixel>());
    }
}
