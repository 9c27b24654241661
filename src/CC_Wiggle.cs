/*
 * Post-processing component that animates a distortion: Update advances a timer, and OnRenderImage
 * passes it with scale to the material for every frame's blit.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Colorful/Wiggle")]
public class CC_Wiggle : CC_Base
{
    public float timer;
    public float speed = 1.0f;
    public float scale = 12.0f;
    public bool autoTimer = true;

    void Update()
    {
        // With autoTimer off, timer changes only when set from outside; with it on, a speed of 1
        // adds one unit per second.
        if(autoTimer)
            timer += speed * Time.deltaTime;
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        material.SetFloat("_Timer", timer);
        material.SetFloat("_Scale", scale);
        Graphics.Blit(source, destination, material);
    }
}
