/*
 * The wisp switches the spring on and off with Fire3 while a box at the spring overlaps it. While
 * the spring is on, its collider's object sits on the Spring layer, and Jump fires the animation
 * if the player is inside a second box. When the spring is off, that object is moved to the
 * Elevator layer.
 */
using UnityEngine;

public class Spring : MonoBehaviour
{
    public Collider2D collider;
    public SpriteRenderer outlineSprite;
    public Vector3 checkPivot;
    public Vector3 checkSize;
    public Color checkColor;
    public LayerMask whatIsWisp;
    public LayerMask whatIsWispInteract;
    public Vector3 checkPlayerPivot;
    public Vector3 checkPlayerSize;
    public Color checkPlayerColor;
    public LayerMask whatIsPlayer;
    bool canActive;
    bool canJump;
    bool on;
    private Animator anim;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // The overlap check uses a different mask depending on whether the spring is on, so it can
        // still find the wisp after activation.
        if (!on)
        {
            canActive = Physics2D.OverlapBox(transform.position + checkPivot, checkSize, 0, whatIsWisp);
        }
        else
        {
            canActive = Physics2D.OverlapBox(transform.position + checkPivot, checkSize, 0, whatIsWispInteract);
        }

        // The outline only appears while the spring could be switched on, not once it is already
        // on.
        outlineSprite.enabled = canActive && !on;

        if (canActive)
        {
            if (Input.GetButtonDown("Fire3"))
            {
                if (on)
                {
                    on = false;
                }
                else
                {
                    on = true;
                }
            }
        }
        else
        {
            // Losing the overlap switches the spring off, so it stays on only while the wisp
            // remains in the box.
            on = false;
        }

        // The layer is reassigned every frame from on, so it always matches the current state.
        if (on)
        {
            collider.gameObject.layer = LayerMask.NameToLayer("Spring");

            // canJump is only refreshed while the spring is on, and the Jump press in that same
            // frame triggers the animation.
            canJump = Physics2D.OverlapBox(transform.position + checkPlayerPivot, checkPlayerSize, 0, whatIsPlayer);
            if (canJump && Input.GetButtonDown("Jump"))
            {
                anim.SetTrigger("Jump");
            }
        }
        else
        {
            collider.gameObject.layer = LayerMask.NameToLayer("Elevator");
        }
    }
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = checkColor;
        Gizmos.DrawCube(transform.position + checkPivot, checkSize);

        Gizmos.color = checkPlayerColor;
        Gizmos.DrawCube(transform.position + checkPlayerPivot, checkPlayerSize);
    }
}
