/*
 * This works like the spring toggle, but its state lives in the target portal's on flag. Turning
 * that flag on disables the portal's collider and sets its animator bool.
 */
using UnityEngine;


public class Torch: MonoBehaviour
{
    public Portal target;
    public SpriteRenderer outlineSprite;
    public Vector3 checkPivot;
    public Vector3 checkSize;
    public Color checkColor;
    public LayerMask whatIsWisp;
    public LayerMask whatIsWispInteract;
    bool canActive;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Reading target.on picks the mask, so the check keeps finding the wisp after its layer
        // changes once it is interacting.
        if (!target.on)
        {
            canActive = Physics2D.OverlapBox(transform.position + checkPivot, checkSize, 0, whatIsWisp);
        }
        else
        {
            canActive = Physics2D.OverlapBox(transform.position + checkPivot, checkSize, 0, whatIsWispInteract);
        }

        // The outline is shown only while the portal is off and the wisp could light it.
        outlineSprite.enabled = canActive && !target.on;

        if (canActive)
        {
            if (Input.GetButtonDown("Fire3"))
            {
                if (target.on)
                {
                    target.on = false;
                }
                else
                {
                    target.on = true;
                }
            }
        }
        else
        {
            // When the wisp leaves the box, the portal is forced off, so it stays open only while
            // the wisp remains in place.
            target.on = false;
        }


    }
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = checkColor;
        Gizmos.DrawCube(transform.position + checkPivot, checkSize);
    }
}
