/*
 * One cell of a grid. It holds byte coordinates i and j, a color name, and an Info record that
 * SetValue and Pathvalue write into. Awake caches the sprite on the child named "Color", which
 * SetMode and SetColor draw with, so both need Awake to have run. Terminate removes the cell at
 * once or after a 0.3 s shrink.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pixel : MonoBehaviour
{
    public bool editor_checked;

    public byte i, j;

    public string object_color;

    public Info info;

    public tk2dSprite colored_sprite;

    void Awake()
    {
        colored_sprite = transform.FindChild("Color").GetComponent<tk2dSprite>();
    }

    public void SetIndexes(byte i, byte j)
    {
        this.i = i;
        this.j = j;
    }

    public void SetMode(Mode mode)
    {
        colored_sprite.SetSprite(mode.ToString());
    }


    public void SetColor(string color)
    {
        object_color = color;
        // Reassigns only when the looked-up color differs from the sprite's current one.
        if (colored_sprite.color != Colors.instance.colors[color])
        {
            colored_sprite.color = Colors.instance.colors[color];
        }
    }
    public IEnumerator ColorWithDelay(string color, float delay = 0)
    {
        yield return new WaitForSeconds(delay);
        SetColor(color);
    }

    public void SetInfo(Info info)
    {
        this.info = info;
    }

    /// <summary>
    /// Marks temp_checked only, leaving both checked flags unchanged.
    /// </summary>
    public void Pathvalue(byte value)
    {
        info.value = value;
        info.temp_checked = true;
    }

    /// <summary>
    /// In single-player mode this always sets checked_pixel and ignores player. In two-player mode,
    /// player 1 sets checked_pixel and any other number sets checked_pixel_second.
    /// </summary>
    public void SetValue(byte value, bool two_player = false, int player = 1)
    {
        SetColor(Colors.instance.ColorById(value));
        info.value = value;

        if (!two_player)
        {
            info.checked_pixel = true;
        }
        else
        {
            if (player == 1)
            {
                info.checked_pixel = true;
            }
            else
            {
                info.checked_pixel_second = true;
            }
        }
    }

    public void Terminate(bool fast = false)
    {
        if (fast)
        {
            Destroy(gameObject);
        }
        else
        {
            // iTween calls CompliteTerminate on this object by name once the scale reaches zero,
            // so renaming that method stops the destroy.
            iTween.ScaleTo(gameObject, iTween.Hash("x", 0, "y", 0 , "time", .3f, "oncompletetarget", gameObject, "oncomplete", "CompliteTerminate"));
        }
    }

    void CompliteTerminate()
    {
        Destroy(gameObject);
    }
}
