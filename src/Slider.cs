/*
 * Runs an accordion of sliders that share a group list ordered by id. A click closes every slider
 * in the group. If the clicked slider was closed, the entries after it move down and its own panel
 * drops open. Clicking an open slider only closes the group.
 */
using UnityEngine;
using System.Collections.Generic;

public class Slider : MonoBehaviour {
    public bool opened = false;
    public List<Slider> group = new List<Slider>();
    public GameObject slider;
    public int id = 0;

    /// <summary>
    /// Captured in Start; CloseSlider returns here, and followers are offset from it.
    /// </summary>
    private Vector3 start_coords;

    void Start()
    {
        start_coords = transform.localPosition;
    }

    void OnClick()
    {
        if (opened)
        {
            foreach (Slider sl in group)
            {sl.CloseSlider();}
        }
        else 
        {
            foreach (Slider sl in group)
            {sl.CloseSlider();}

            // For example, with id 1 in a group of three, only group[2] moves, to 1.1 below its
            // start.
            if (id < group.Count - 1)
                for (int i = id + 1; i < group.Count; i++)
                    iTween.MoveTo(group[i].gameObject, iTween.Hash("y", group[i].start_coords.y - 1.1f, "time", 1, "islocal", true));

            OpenSlider();
        }
        GameSounds.instance.Click();
    }

    public void CloseSlider()
    {
        iTween.MoveTo(this.gameObject, iTween.Hash("y", start_coords.y, "time", 1, "islocal", true));
        iTween.MoveTo(slider, iTween.Hash("y", 0, "time", 1, "islocal", true));
        opened = false;
    }

    /// <summary>
    /// The child panel drops to local y = -1.25, just past the 1.1 gap opened for followers.
    /// </summary>
    public void OpenSlider()
    {
        iTween.MoveTo(slider, iTween.Hash("y", -1.25f, "time", 1, "islocal", true));
        opened = true;
    }
}
