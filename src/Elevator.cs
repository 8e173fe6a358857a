/*
 * Lets the wisp drive a platform. While a wisp overlaps the check box, Fire3 toggles control.
 * While active, the second stick moves the body along one axis between two marker positions.
 * Losing the overlap ends control and stops the body.
 */
using UnityEngine;

public class Elevator : MonoBehaviour
{

    public float speed;
    public bool isHorizontal;
    public GameObject minPosition;
    public GameObject maxPosition;

    private bool active;

    private Rigidbody2D _rb;

    public SpriteRenderer outlineSprite;
    public Vector3 checkPivot;
    public Vector3 checkSize;
    public Color checkColor;
    public LayerMask whatIsWisp;
    public LayerMask whatIsWispInteract;
    private bool canActive;

    private Vector3 startMinPosition;
    private Vector3 startMaxPosition;

    private void Start()
    {
        _rb = GetComponent<Rigidbody2D>();
        // Limits are copied once, so moving the marker objects afterwards does not change them.
        startMinPosition = minPosition.transform.position;
        startMaxPosition = maxPosition.transform.position;
    }
    void Update()
    {

        // Before activation the box looks for whatIsWisp, and once active for whatIsWispInteract,
        // so each state can match different layers.
        if (!active)
        {
            canActive = Physics2D.OverlapBox(transform.position + checkPivot,
            checkSize, 0, whatIsWisp);
        }
        else
        {
            canActive = Physics2D.OverlapBox(transform.position + checkPivot,
            checkSize, 0, whatIsWispInteract);
        }

        // The outline only hints that control is available, so it hides once active.
        outlineSprite.enabled = canActive && !active;

        if (canActive)
        {
            if(Input.GetButtonDown("Fire3"))
            {
                if (active)
                {
                    active = false;
                }
                else
                {
                    active = true;
                }
            }
        }
        else
        {
            // Any frame without the overlap ends control.
            active = false;
        }
    }

    private  void FixedUpdate()
    {
        if (active)
        {
            if (isHorizontal)
            {
                // A 0.3 dead zone ignores small stick drift; the limit is compared with the
                // position before the step, so the body can pass it by one step's travel.
                if(Input.GetAxisRaw("Horizontal2") > 0.3f && transform.position.x < startMaxPosition.x)
                {
                    // Inside FixedUpdate Time.deltaTime is the fixed step, so speed 100 with a
                    // 0.02 step gives 2 units per second.
                    _rb.velocity = new Vector2(speed * Time.deltaTime, 0);
                }
                else if (Input.GetAxisRaw("Horizontal2") < -0.3f && transform.position.x > startMinPosition.x)
                {
                    _rb.velocity = new Vector2(-speed * Time.deltaTime, 0);
                }
                else
                {
                    _rb.velocity = new Vector2(0, 0);
                }
            }
            else
            {
                if (Input.GetAxisRaw("Vertical2") > 0.3f && transform.position.y < startMaxPosition.y)
                {
                    _rb.velocity = new Vector2(0, speed * Time.deltaTime);
                }
                else if (Input.GetAxisRaw("Vertical2") < -0.3f && transform.position.y > startMinPosition.y)
                {
                    _rb.velocity = new Vector2(0, -speed * Time.deltaTime);
                }
                else
                {
                    _rb.velocity = new Vector2(0, 0);
                }
            }
        }
        else
        {
            // Inactive platforms are held still every physics step.
            _rb.velocity = new Vector2(0, 0);
        }
    }
    void OnDrawGizmosSelected()
    {
        Gizmos.color = checkColor;
        Gizmos.DrawCube(transform.position + checkPivot, checkSize);
    }
}
