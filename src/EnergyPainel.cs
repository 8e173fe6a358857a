/*
 * Lets the wisp power a Gate. While a wisp overlaps the check box, Fire3 toggles the gate's on
 * flag, and losing the overlap turns it off.
 */
using UnityEngine;

public class EnergyPainel : MonoBehaviour
{

    public Gate target;

    public SpriteRenderer outlineSprite;
    public Vector3 checkPivot;
    public Vector3 checkSize;
    public Color checkColor;
    public LayerMask whatIsWisp;
    public LayerMask whatIsWispInteract;
    private bool canActive;

    void Start()
    {
        
    }

    void Update()
    {

        // The mask changes with the gate's state, so staying powered needs an object on the
        // whatIsWispInteract layers.
        if (!target.on)
        {
            canActive = Physics2D.OverlapBox(transform.position + checkPivot,
            checkSize, 0, whatIsWisp);
        }
        else
        {
            canActive = Physics2D.OverlapBox(transform.position + checkPivot,
            checkSize, 0, whatIsWispInteract);
        }

        // The outline shows only while the gate can be switched on.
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
            target.on = false;
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = checkColor;
        Gizmos.DrawCube(transform.position + checkPivot, checkSize);
    }
}
