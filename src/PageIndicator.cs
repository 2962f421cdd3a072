/*
 * Page dot that scrolls the level pages to the index given by this object's name when clicked.
 */
using UnityEngine;

public class PageIndicator : Listener {

    public ScrollLevels scroll;

    public override void Awake()
    {
        base.Awake();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public void OnClickPage()
    {
        // int.Parse throws unless the name is a whole number; a name of "2" selects page index 2.
        scroll.NextNumber(int.Parse(this.name));
        GameSounds.instance.Click();
    }
}
