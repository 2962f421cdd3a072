/*
 * Measures how wide target appears on screen. GetPixelSize adds a Pixel to go and sets its mode.
 * It then projects all eight corners of target's renderer bounds through cam and returns the
 * spread of their screen x values; the y spread is tracked but not returned.
 */
using UnityEngine;

public class PixelSize : MonoBehaviour {

    public  GameObject target;
    public GameObject go;
    public Camera cam;

    public static PixelSize instance { get; private set; }
    
    void Awake()
    {
        instance = this;
    }

    public float GetPixelSize(Mode mode)
    {
        // Each call adds another Pixel component to go, and that component's Awake needs go to
        // have a child named "Color".
        Pixel pixel = go.AddComponent<Pixel>();
        pixel.SetMode(mode);

        Vector3 center = target.GetComponent<Renderer>().bounds.center;
        Vector3 size = target.GetComponent<Renderer>().bounds.size;
        
        Vector3[] p = new Vector3[8];
        p[0] = cam.WorldToScreenPoint(new Vector3(center.x - size.x / 2, center.y + size.y / 2, center.z + size.z / 2));
        p[1] = cam.WorldToScreenPoint(new Vector3(center.x + size.x / 2, center.y + size.y / 2, center.z + size.z / 2));
        p[2] = cam.WorldToScreenPoint(new Vector3(center.x - size.x / 2, center.y - size.y / 2, center.z + size.z / 2));
        p[3] = cam.WorldToScreenPoint(new Vector3(center.x + size.x / 2, center.y - size.y / 2, center.z + size.z / 2));
        p[4] = cam.WorldToScreenPoint(new Vector3(center.x - size.x / 2, center.y + size.y / 2, center.z - size.z / 2));
        p[5] = cam.WorldToScreenPoint(new Vector3(center.x + size.x / 2, center.y + size.y / 2, center.z - size.z / 2));
        p[6] = cam.WorldToScreenPoint(new Vector3(center.x - size.x / 2, center.y - size.y / 2, center.z - size.z / 2));
        p[7] = cam.WorldToScreenPoint(new Vector3(center.x + size.x / 2, center.y - size.y / 2, center.z - size.z / 2));
        
        //enter project-specific max and min values
        float minX , maxX, minY, maxY;
        // The result is exact when the projected corners lie between 0 and 10000 in screen x.
        maxX = maxY = 0;
        minX = minY = 10000;
        
        for (int i = 0; i < 8; i++)
        {
            if (p[i].x < minX)
                minX = p[i].x;
            if (p[i].y < minY)
                minY = p[i].y;
            if (p[i].x > maxX)
                maxX = p[i].x;
            if (p[i].y > maxY)
                maxY = p[i].y;
        }

        // For example, corners projected between x 100 and 164 give 64 pixels.
        return maxX - minX;
    }

}
