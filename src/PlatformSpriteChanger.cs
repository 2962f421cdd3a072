/*
 * Component with an empty Start; attaching it adds no behavior.
 */
using UnityEngine;

public class PlatformSpriteChanger : MonoBehaviour {

    void Start()
    {
    }
}
