using UnityEngine;

/// <summary>
/// Sits on a trigger volume and tells GameManager when the player walks into it.
/// </summary>
public class TriggerHelper : MonoBehaviour
{
    public TriggerType Type;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            GameManager.Instance.Trigger(this);
        }
    }
}
