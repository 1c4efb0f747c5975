/*
 * Every frequency seconds, picks a random alpha within wobbleRange and writes it into the renderer
 * material's _TintColor, keeping its RGB, so the tint flickers.
 */
using System;
using UnityEngine;

[Serializable]
public class TintWobbler : MonoBehaviour
{
    /// <summary>
    /// x is the lowest alpha and y the highest; 0.25 to 0.75 by default.
    /// </summary>
    public Vector2 wobbleRange;
    public float frequency;

    private float timeStart;

    public TintWobbler()
    {
        wobbleRange = new Vector2(0.25f, 0.75f);
        frequency = 0.5f;
    }

    public virtual void Start()
    {
        timeStart = Time.time;
    }

    public virtual void Update()
    {
        if (Time.time - timeStart > frequency)
        {
            float newAlpha = UnityEngine.Random.Range(wobbleRange.x, wobbleRange.y);
            Color tintColor = renderer.material.GetColor("_TintColor");
            tintColor.a = newAlpha;
            renderer.material.SetColor("_TintColor", tintColor);

            // Restarts the timer so the next change comes another frequency later.
            timeStart = Time.time;
        }
    }
}
