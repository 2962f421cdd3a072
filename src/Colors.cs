/*
 * Holds the game's color palette and the two-way mapping between byte ids 0 to 9 and color names.
 * Awake fills color_array in id order and copies each entry into the colors dictionary under the
 * name ColorById gives for that index, so colors[ColorById(id)] yields the color for an id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Colors : MonoBehaviour
{
    public static Colors instance { get; private set; }


    /// <summary>
    /// Only indices 0 to 9 are filled in Awake.
    /// </summary>
    public Color[] color_array = new Color[12];

    public Dictionary<string, Color> colors = new Dictionary<string, Color>();

    public byte RandomValue()
    {
        // The int overload of Random.Range excludes its upper bound, so this yields 0 to 5. That
        // covers the six colors Yellow to Red and never Empty, Start, Brown or Gray.
        return (byte)UnityEngine.Random.Range(0, 6);
    }

    /// <summary>
    /// Any id above 9 falls back to Empty, the same name id 6 returns.
    /// </summary>
    public string ColorById(byte id)
    {
        switch (id)
        {
            case 0:
                return "Yellow";
            case 1:
                return "Blue";
            case 2:
                return "Violet";
            case 3:
                return "Green";
            case 4:
                return "Orange";
            case 5:
                return "Red";
            case 6:
                return "Empty";
            case 7:
                return "Start";
            case 8:
                return "Brown";
            case 9:
                return "Gray";
        }

        return "Empty";
    }

    /// <summary>
    /// Reverses ColorById for known names. An unknown name returns 0, which is Yellow rather than
    /// Empty, so the two lookups do not round-trip for unknown input.
    /// </summary>
    public byte IdByColor(string color)
    {
        switch (color)
        {
            case "Yellow":
                return 0;
            case "Blue":
                return 1;
            case "Violet":
                return 2;
            case "Green":
                return 3;
            case "Orange":
                return 4;
            case "Red":
                return 5;
            case "Empty":
                return 6;
            case "Start":
                return 7;
            case "Brown":
                return 8;
            case "Gray":
                return 9;
        }

        return 0;
    }

    void Awake()
    {
        // Assigned in Awake, so other scripts can rely on it from their Start onward.
        instance = this;

        color_array[0] = new Color32(248, 207, 63, 255);
        color_array[1] = new Color32(62, 156, 203, 255);
        color_array[2] = new Color32(134, 69, 166, 255);
        color_array[3] = new Color32(97, 205, 114, 255);
        color_array[4] = new Color32(247, 148, 30, 255);
        color_array[5] = new Color32(231, 84, 101, 255);
        color_array[6] = new Color32(0, 0, 0, 0);
        color_array[7] = new Color32(255, 255, 255, 255);
        color_array[8] = new Color32(139, 87, 42, 255);
        color_array[9] = new Color32(103, 111, 121, 255);

        // Dictionary.Add throws on a duplicate key, so each name may appear only once here.
        colors.Add("Yellow", color_array[0]);
        colors.Add("Blue", color_array[1]);
        colors.Add("Violet", color_array[2]);
        colors.Add("Green", color_array[3]);
        colors.Add("Orange", color_array[4]);
        colors.Add("Red", color_array[5]);
        colors.Add("Empty", color_array[6]);
        colors.Add("Start", color_array[7]);
        colors.Add("Brown", color_array[8]);
        colors.Add("Gray", color_array[9]);
    }
}
