/*
 * Post-processing component that sharpens the camera image by blitting it through its inherited
 * material, passing strength, clamp and the screen's pixel size to the shader.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Colorful/Sharpen")]
public class CC_Sharpen : CC_Base
{
    [Range(0.0f, 5.0f)]
    public float strength = 0.6f;
    [Range(0.0f, 1.0f)]
    public float clamp = 0.05f;
    

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // A strength of exactly zero skips the shader and copies the source unchanged.
        if(strength == 0.0f)
        {
            Graphics.Blit(source, destination);
        }
        else
        {
            // This is one screen pixel in 0..1 units, e.g. 1/1920 on a 1920-pixel-wide screen.
            material.SetFloat("_PX", 1.0f / Screen.width);
            material.SetFloat("_PY", 1.0f / Screen.height);
            material.SetFloat("_Strength", strength);
            material.SetFloat("_Clamp", clamp);
            Graphics.Blit(source, destination, material);
        }
    }
}
