/*
 * Fades an ordered set of dirt sprites as cleaning progress runs from 0 to 1. Each sprite owns an
 * equal slice of the range, and its alpha drops across that slice.
 */
using UnityEngine;

public class MugreController : MonoBehaviour
{
    public SpriteRenderer[] Mugres;

    private float _mark;

    void Awake()
    {
        // For example, four sprites give a slice of 0.25.
        _mark = 1 / (float)Mugres.Length;
    }

    public void ResetSprites()
    {
        foreach (var mugre in Mugres)
        {
            mugre.gameObject.SetActive(true);
            mugre.color = Color.white;
        }
    }

    public void UpdateSprites(float progress)
    {
        // For example, progress 0.6 with a slice of 0.25 gives 2.4: sprite 2 with alpha 1 − 0.4 =
        // 0.6. Progress 1 gives index 4, which changes nothing.
        int spriteIndex = (int)(progress / _mark);
        float progressInMark = ((progress / _mark) - spriteIndex);
        Debug.Log("progressInMark: " + progressInMark);

        if (spriteIndex < Mugres.Length)
        {
            var spriteColor = Mugres[spriteIndex].color;
            Mugres[spriteIndex].color = new Color(spriteColor.r, spriteColor.g, spriteColor.b, 1 - progressInMark);
        }
    }
}
