// Stand-in for 2D Toolkit (tk2d): sprites, text meshes, UI items, camera and anchor, as plain
// components holding their state (no rendering). The engine host (Engine.Tap / Hover) raises the UI events.
using System;
using UnityEngine;

public class tk2dSpriteCollectionData { }

public class tk2dFontData { }

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public tk2dSpriteCollectionData Collection;
    public string spriteName = "";
    public void SetSprite(string name) { spriteName = name; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;
}

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnClick, OnHoverOver, OnHoverOut;
    public bool isHoverEnabled;
    public GameObject sendMessageTarget;
    public string SendMessageOnClickMethodName = "";

    /// <summary>OnClick, then SendMessageOnClickMethodName (when set) to sendMessageTarget.</summary>
    internal void RaiseClick()
    {
        if (OnClick != null) Engine.Guard(OnClick);
        if (!string.IsNullOrEmpty(SendMessageOnClickMethodName) && sendMessageTarget != null)
            sendMessageTarget.SendMessage(SendMessageOnClickMethodName);
    }
    internal void RaiseHoverOver() { if (OnHoverOver != null) Engine.Guard(OnHoverOver); }
    internal void RaiseHoverOut() { if (OnHoverOut != null) Engine.Guard(OnHoverOut); }
}

public class tk2dCameraResolutionOverride
{
    public enum AutoScaleMode { None }
    public AutoScaleMode autoScaleMode = AutoScaleMode.None;
    public float scale = 1f;
}

public class tk2dCamera : MonoBehaviour
{
    public tk2dCameraResolutionOverride[] resolutionOverride = { new tk2dCameraResolutionOverride() };
    public Vector2 TargetResolution => new Vector2(Screen.width, Screen.height);
}

public class tk2dCameraAnchor : MonoBehaviour
{
    public Vector2 AnchorOffsetPixels;
}
