/*
 * Makes a falling body drop straight down at four times its starting mass, and restores the mass
 * read at Start otherwise.
 */
using UnityEngine;

public class Box : MonoBehaviour
{

    private Rigidbody2D rb;
    private float mass;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        mass = rb.mass;
    }

    void Update()
    {
        if (rb.velocity.y < - 0.01f)
        {
            rb.velocity = new Vector2(0, rb.velocity.y);
            rb.mass = mass * 4;
        }
        else
        {
            rb.mass = mass;
        }
    }
}
