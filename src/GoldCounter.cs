/*
 * On each OnGoldCounters event, shows the stored "Gold" value in this object's tk2dTextMesh; the
 * Awake and OnDestroy overrides only call the base.
 */
using UnityEngine;

public class GoldCounter : Listener {


    public override void Awake()
    {
        base.Awake();
    }
    public override void OnDestroy()
    {
        base.OnDestroy();
    }
    public override void OnGoldCounters()
    {
        base.OnGoldCounters();
        GetComponent<tk2dTextMesh>().text = DataBase.instance.Get("Gold");
    }
}
