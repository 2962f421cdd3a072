/*
 * Sets up a color swatch button from a color id, wiring a click that reports the id to
 * GUIController and destroys the button, and can shrink the button away before destroying it.
 */
using UnityEngine;
using System;

public class ColorButton : MonoBehaviour
{
    private GameObject sprite;

    public byte id;

    private Action clicked;

    /// <summary>
    /// Non-smooth mode makes the swatch clickable. Smooth mode only tints it at 20% opacity and
    /// adds no click item or collider.
    /// </summary>
    public void SetId(byte id, bool smooth = false)
    {
        sprite = this.transform.FindChild("Color").gameObject;
        this.id = id;

        if (!smooth)
        {
            var item = sprite.AddComponent<tk2dUIItem>();
            item.OnClick += Click;
            sprite.GetComponent<tk2dSprite>().color = Colors.instance.colors[Colors.instance.ColorById(id)];
            sprite.AddComponent<BoxCollider>();
        }
        else
        {
            var color = Colors.instance.colors[Colors.instance.ColorById(id)];
            sprite.GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, .2f);
        }

    }

    public void SetId(byte id, Action method)
    {
        sprite = this.transform.FindChild("Color").gameObject;
        this.id = id;

        var item = sprite.AddComponent<tk2dUIItem>();
        // TutorialStep is subscribed before Click, so the supplied action runs before Click
        // reports the id and destroys the object.
        item.OnClick += TutorialStep;
        item.OnClick += Click;
        clicked = method;

        sprite.GetComponent<tk2dSprite>().color = Colors.instance.colors[Colors.instance.ColorById(id)];
        sprite.AddComponent<BoxCollider>();
    }

    void TutorialStep()
    {
        clicked.Invoke();
    }

    public void Click()
    {
        GUIController.instance.ClickColor(id);
        Destroy(gameObject);
    }

    public void Terminate()
    {
        // When the 0.3 s scale-down ends, iTween calls CompliteTerminate by name on gameObject, so
        // renaming that method stops the destroy.
        iTween.ScaleTo(gameObject, iTween.Hash("x", 0, "y", 0, "time", .3f, "oncompletetarget", gameObject, "oncomplete", "CompliteTerminate"));
    }

    void CompliteTerminate()
    {
        Destroy(gameObject);
    }
}
