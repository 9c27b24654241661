using UnityEngine;

/// <summary>
/// Base of the image effects: holds the effect's shader and makes its material from it the first
/// time the material is read.
/// </summary>
public class CC_Base : MonoBehaviour
{
    public Shader shader;
    private Material _material;

    protected Material material
    {
        get
        {
            if (_material == null)
            {
                _material = new Material(shader);
            }
            return _material;
        }
    }
}
