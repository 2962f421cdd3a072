// Stand-in for 2D Toolkit (tk2d): sprites, text meshes, UI items, camera and anchor, as plain
// components holding their state (no rendering). The engine host (Engine.Tap / Hover) raises the UI events.
using System;
using UnityEngine;

public class tk2dSpriteCollectionData { public string name = ""; }

public class tk2dFontData { public string name = ""; }

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public tk2dSpriteCollectionData Collection;
    public string spriteName = "";
    public int spriteId;
    public void SetSprite(string name) { spriteName = name; }
    public void SetSprite(int id) { spriteId = id; spriteName = id.ToString(); }
    public void SetSprite(tk2dSpriteCollectionData collection, string name) { Collection = collection; spriteName = name; }
    public void ForceBuild() { }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;
    public tk2dFontData font;
    public int maxChars = 16;
    public TextAnchor anchor = TextAnchor.MiddleCenter;
    public float scale = 1f;
    public void Commit() { }
    public void ForceBuild() { }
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
    public enum AutoScaleMode { None, FitWidth, FitHeight, FitVisible, StretchToFit, ClosestMultipleOfTwo, PixelPerfect, Fill }
    public string name = "Override";
    public AutoScaleMode autoScaleMode = AutoScaleMode.None;
    public float scale = 1f;
    public int width = -1, height = -1;
}

public class tk2dCamera : MonoBehaviour
{
    public tk2dCameraResolutionOverride[] resolutionOverride = { new tk2dCameraResolutionOverride() };
    public Vector2 TargetResolution => new Vector2(Screen.width, Screen.height);
    public Camera ScreenCamera => GetComponent<Camera>();
}

public class tk2dCameraAnchor : MonoBehaviour
{
    public Vector2 AnchorOffsetPixels;
    public TextAnchor AnchorPoint = TextAnchor.MiddleCenter;
    public Camera AnchorCamera;
}
