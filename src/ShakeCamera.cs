using UnityEngine;
using System.Collections;

/// <summary>
/// Shakes its transform for a few seconds, dying down, then puts it back where it was.
/// </summary>
public class ShakeCamera : MonoBehaviour
{
    public float duration = 3.0f;
    public float magnitude = 0.1f;

    public void StartShake()
    {
        StartCoroutine(Shake());
    }

    private IEnumerator Shake()
    {
        Vector3 origin = transform.localPosition;
        float elapsed = 0f;
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float power = magnitude * (1 - elapsed / duration);
            transform.localPosition = origin + new Vector3(Random.Range(-power, power), Random.Range(-power, power), 0);
            yield return null;
        }
        transform.localPosition = origin;
    }
}
