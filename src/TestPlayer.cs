/*
 * Exposes health and movement property fields; its Start and Update are empty.
 */
using UnityEngine;

public class TestPlayer : MonoBehaviour
{

    public HealthProperties healthProeprties;
    public MovementProperties movementProeprties;

    private void Start()
    {

    }

    private void Update()
    {

    }
}
