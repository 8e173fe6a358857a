/*
 * Chases the player at a fixed speed and pauses during dialogue, while a separate visual object
 * eases after it.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{

    private Dialogue mainDialogue;

    public float speed;
    public float visualSpeed;

    public GameObject visual;
    public GameObject target;
    /// <summary>
    /// Shared by every Enemy and kept across scene loads; zero means unset, so Start falls back to
    /// the placed position.
    /// </summary>
    public static Vector3 startPosition;

    Vector3 previowsStartPosition;

    void Start()
    {
        target = FindObjectOfType<Player>().gameObject;
        mainDialogue = FindObjectOfType<Dialogue>();

        if (startPosition == Vector3.zero)
        {
            startPosition = transform.position;
        }

        transform.position = startPosition;
        visual.transform.position = startPosition;
    }

    void Update()
    {
        // When Player moves the start on a camera trigger, the enemy jumps there on the next
        // frame.
        if(startPosition != previowsStartPosition)
        {
            transform.position = startPosition;
        }

        previowsStartPosition = startPosition;

        // The visual keeps its own z and closes a fraction of the gap each frame.
        visual.transform.position = Vector3.Lerp(visual.transform.position, new Vector3(transform.position.x, transform.position.y, visual.transform.position.z), visualSpeed * Time.deltaTime);

        if (!mainDialogue.inDialogue)
        {
            transform.position = Vector3.MoveTowards(transform.position, target.transform.position, speed * Time.deltaTime);
        }
    }

    public void ChangeStartPosition(Vector3 position)
    {
        startPosition = position;
    }
}
