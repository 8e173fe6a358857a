/*
 * The wisp is moved by the Horizontal2/Vertical2 axes through its Rigidbody2D. It is sent back to
 * a shared start position when it overlaps anything in whatIsAll. Fire3 latches it onto an
 * Interactible trigger, holding it at the trigger's center on a separate layer. Trigger callbacks
 * set canInteract and targetCollider, which Update reads when Fire3 is pressed. Movement and
 * toggling pause while the dialogue is active.
 */
using UnityEngine;

public class Wisp : MonoBehaviour
{
    public GameObject wispVisual;
    public float speed;
    public float acceleration;
    public Vector2 input;
    Rigidbody2D _rb;
    public bool interacting;
    bool canInteract;
    Dialogue _mainDialogue;
    public ParticleSystem particle;
    public ParticleSystem interactingParticle;
    public bool isOverlaping;
    public LayerMask whatIsAll;
    /// <summary>
    /// Being static, this value is shared by every wisp and survives scene reloads.
    /// </summary>
    public static Vector3 startPosition;
    private Vector3 previowsStartPosition;
    private Vector3 offset;
    private Collider2D targetCollider;

    void Start()
    {
        // A zero vector counts as unset, so the first wisp records its own placement and later
        // loads reuse the stored point.
        if(startPosition == Vector3.zero)
        {
            startPosition = transform.position;
        }
        transform.position = startPosition;
        wispVisual.transform.position = startPosition;
        _rb = GetComponent<Rigidbody2D>();
        _mainDialogue = FindObjectOfType<Dialogue>();
        startPosition = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // A changed start position, for example from ChangeStartPosition, drops any interaction
        // and moves the wisp there once. The line below then stores the value that was seen.
        if(startPosition != previowsStartPosition)
        {
            interacting = false;
            transform.position = startPosition;
        }
        previowsStartPosition = startPosition;
        // A radius of 0.001 tests little more than the wisp's center point.
        isOverlaping = Physics2D.OverlapCircle(transform.position, 0.001f, whatIsAll); 
        // The visual follows the body with a delay, so teleports look like a glide back.
        wispVisual.transform.position = Vector2.Lerp(wispVisual.transform.position, transform.position, acceleration * Time.deltaTime);
        if (isOverlaping)
        {
            transform.position = startPosition;
        }
        particle.enableEmission = !interacting;
        interactingParticle.enableEmission = interacting;
        
        if (!interacting)
        {

            if (!_mainDialogue.inDialogue)
            {
                input = new Vector2(Input.GetAxisRaw("Horizontal2"), Input.GetAxisRaw("Vertical2"));
            }
            else
            {
                input = new Vector2(0, 0);
            }
            _rb.velocity = (input * speed);

            gameObject.layer = LayerMask.NameToLayer("Wisp");
        }
        else
        {
            _rb.velocity = Vector3.zero;

            // Setting the position every frame keeps the wisp at the target's center even if the
            // target moves.
            transform.position =  targetCollider.bounds.center;

            gameObject.layer = LayerMask.NameToLayer("Wisp_Interacting");
        }

        // Without canInteract, a Fire3 press always releases the wisp.
        if (Input.GetButtonDown("Fire3") && !_mainDialogue.inDialogue)
        {
            if (canInteract)
            {
                if (interacting)
                {
                    interacting = false;
                }
                else
                {
                    interacting = true;
                }
            }
            else
            {
                interacting = false;
            }
        }
    }
    public void ChangeStartPosition(Vector3 position)
    {
        startPosition = position;
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if(other.tag != null && other.tag == "Interactible")
        {
            // targetCollider is only replaced while the wisp is free, so a latched wisp keeps its
            // target.
            if (!interacting)
            {
                print("foi");
                targetCollider = other;
                print(offset);
                canInteract = true;
            }
        }
        else
        {
            canInteract = false;
        }
    }
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag != null)
        {
            if (other.tag == "Interactible")
            {
                    canInteract = false;
            }
        }
    }
}
