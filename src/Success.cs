/*
 * Shows level results. The three stars are reset to a small grey state, and then the first
 * stars_count of them grow and turn green one after another.
 */
using UnityEngine;
using System.Collections;

public class Success : MonoBehaviour {

    /// <summary>
    /// Stars are indexed from 0, so stars_count may be at most 3.
    /// </summary>
    public tk2dSprite[] stars = new tk2dSprite[3];

    public static Success instance { get; private set; }

    private void Start()
    {
        instance = this;
    }

    public void Stats(short stars_count, bool task)
    {
        for (int i = 0; i < 3; i++)
        {
            stars[i].transform.localScale = new Vector3(0.8f, 0.8f, 0);
            stars[i].color = new Color32(103, 111, 121, 255);
        }
       
        StartCoroutine(StarsAnimation(stars_count));
    }

    IEnumerator StarsAnimation(short stars_count)
    {
        // For example, with stars_count 2, star 0 starts at 1.0 s and star 1 at 1.3 s.
        yield return new WaitForSeconds(1f);
        int i = 0;

        while (i < stars_count)
        {
            iTween.ScaleTo(stars[i].gameObject, iTween.Hash("x", 1, "y", 1, "time", 0.3f));
            iTween.ColorTo(stars[i].gameObject, iTween.Hash("color", Colors.instance.colors["Green"], "time", 0.3f));
            yield return new WaitForSeconds(0.3f);
            i++;
        }
    }
}
