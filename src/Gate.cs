/*
 * Opens a barrier while on is set: the blocking collider is disabled and the gate object eases
 * toward openPosition, otherwise back toward closedPosition.
 */
using UnityEngine;

public class Gate : MonoBehaviour
{

    public bool on;
    private BoxCollider2D _coll;

    public GameObject gate;
    public Vector3 closedPosition;
    public Vector3 openPosition;

    public float speed;

    void Start()
    {
        _coll = GetComponent<BoxCollider2D>();
    }

    void Update()
    {
        _coll.enabled = !on;

        if (on)
        {
            // Lerp by speed times frame time, e.g. speed 5 at 0.02 seconds, closes 10% of the
            // remaining gap per frame; z is kept.
            gate.transform.localPosition = Vector3.Lerp(gate.transform.localPosition, new Vector3(openPosition.x, openPosition.y, gate.transform.localPosition.z), speed * Time.deltaTime);
        }
        else
        {
            gate.transform.localPosition = Vector3.Lerp(gate.transform.localPosition, new Vector3(closedPosition.x, closedPosition.y, gate.transform.localPosition.z), speed * Time.deltaTime);
        }
    }
}
