/*
 * On click: plays a sound, hides the fight and free-game panels, requests the set level, and
 * closes the PvP sliders.
 */
using UnityEngine;

public class RequestButton : MonoBehaviour {

    public int level = -5;

        void OnClick()
    {
        GameSounds.instance.LevelSelect();
        GUIController.instance.HideFight();
        GUIController.instance.HideFreeGame();
        GameController.instance.Request(level);
        GUIController.instance.ClosePvPSliders();
    }
}
