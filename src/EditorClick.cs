/*
 * Makes a level-editor pixel clickable and hoverable by adding a collider and a hover-enabled
 * tk2dUIItem to its child Color sprite. A plain left click cycles the pixel through empty, start
 * and active states. Shift-click toggles its selection in LevelEditor, but only on levels whose
 * number is a multiple of 5. Hovering tints the sprite red until the pointer leaves and the color
 * for the pixel's state is restored.
 */
using UnityEngine;

public class EditorClick : MonoBehaviour 
{
    private tk2dUIItem item;
    private tk2dSprite sprite;
    Pixel pixel;

    void Start()
    {
        sprite = transform.Find("Color").GetComponent<tk2dSprite>();
        pixel = GetComponent<Pixel>();

        sprite.gameObject.AddComponent<BoxCollider>();
        item = sprite.gameObject.AddComponent<tk2dUIItem>();
        item.isHoverEnabled = true;
        
        item.sendMessageTarget = this.gameObject;
        item.OnClick += OnClick;
        item.OnHoverOver += OnHoverOver;
        item.OnHoverOut += OnHoverOut;
    }

    void OnClick()
    {
        if (Input.GetKey(KeyCode.LeftShift))
        {
            // int.Parse throws if this_level is not a whole number. Example: level "15" allows
            // selection, while level "12" returns here.
            if (int.Parse(LevelEditor.instance.this_level) % 5 != 0)
                return;

            if (pixel.editor_checked)
            {
                LevelEditor.instance.RemoveFromChoosed(pixel);
                pixel.editor_checked = false;
            }
            else
            {
                LevelEditor.instance.AddToChoosed(pixel);
                pixel.editor_checked = true;
            }
        }

        else if (Input.GetMouseButtonUp(0))
        {
            // An inactive pixel becomes a start pixel with value 7, which ColorById names Start,
            // and gets a StartPixel component. A start pixel becomes a plain active pixel, and any
            // other active pixel is emptied.
            if (!pixel.info.active)
            {
                pixel.info.active = true;
                pixel.info.start = true;
                pixel.info.value = 7;
                pixel.SetColor(Colors.instance.ColorById(pixel.info.value));
                this.gameObject.AddComponent<StartPixel>();
            }
            else if (pixel.info.active && pixel.info.start)
            {
                pixel.info.active = true;
                pixel.info.start = false;
                this.gameObject.GetComponent<StartPixel>().Stop();

                // On levels that are a multiple of 5, the pixel keeps its stored start_color. On
                // other levels it gets a random value from 0 to 5 and that value's color.
                if (int.Parse(LevelEditor.instance.this_level) % 5 == 0)
                {
                    if (pixel.info.active)
                        pixel.colored_sprite.color = GetComponent<Pixel>().info.start_color;
                }
                else
                {
                    pixel.info.value = Colors.instance.RandomValue();
                    pixel.colored_sprite.color = Colors.instance.colors[Colors.instance.ColorById(pixel.info.value)];
                }

            }
            else
            {
                pixel.info.active = false;
                pixel.info.start = false;
                pixel.SetColor("Empty");
            }
        }

       

    }


    void OnHoverOver()
    {
        sprite.color = Color.red;
    }

    void OnHoverOut()
    {
        // Restores the colors the click handler would set: start_color or Empty on levels that are
        // a multiple of 5, and otherwise the color of info.value or Empty.
        if (int.Parse(LevelEditor.instance.this_level) % 5 == 0)
        {
            if (pixel.info.active)
                sprite.color = GetComponent<Pixel>().info.start_color;
            else if (!pixel.info.active)
                sprite.color = Colors.instance.colors["Empty"];
        }
        else
        {
            if (pixel.info.active)
                sprite.color = Colors.instance.colors[Colors.instance.ColorById(pixel.info.value)];
            else
                sprite.color = Colors.instance.colors["Empty"];
        }
    }

}
