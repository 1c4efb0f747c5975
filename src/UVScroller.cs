/*
 * Scrolls the main texture offset over time at scrollX and scrollY units per second, on
 * animateMaterial if it is set and otherwise on the renderer's own material.
 */
using System;
using UnityEngine;

[Serializable]
public class UVScroller : MonoBehaviour
{
    public Material animateMaterial;
    public float scrollSpeed;
    public float scrollX;
    public float scrollY;
    public UVScroller()
    {
        scrollSpeed = -0.2f;
    }

    public virtual void Start()
    {
        // A scrollY of zero is replaced by scrollSpeed (-0.2 by default), so the texture scrolls
        // vertically unless a value is set.
        if (scrollY == 0)
            scrollY = scrollSpeed;

    }

    public virtual void Update()
    {
        // Computed from absolute time: after 10 s at -0.2 the offset is -2.
        float offsetX = Time.time * scrollX   ;
        float offsetY = Time.time * scrollY   ;

        if (animateMaterial)
            animateMaterial.SetTextureOffset("_MainTex", new Vector2(offsetX, offsetY));
        else
            renderer.material.SetTextureOffset("_MainTex", new Vector2(offsetX, offsetY));
    }
}
