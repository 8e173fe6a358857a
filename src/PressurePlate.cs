/*
 * Each frame this tests a box for any collider on the heavy layers and copies the result into the
 * target's on flag. It then eases the button toward its open or closed position. The editor gizmo
 * draws the same box.
 */
using UnityEngine;

public class PressurePlate : MonoBehaviour
{
    public Gate target;
    public GameObject button;
    public Vector3 checkPivot;
    public Vector3 checkSize;
    public Color checkColor;
    public LayerMask whatIsHeavy;
    public Vector3 closedPosition;
    public Vector3 openPosition;
    public float speed;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // OverlapBox returns a collider or null, and Unity's bool conversion turns that into
        // pressed or not, so any single heavy object is enough.
        var isOverlaping = Physics2D.OverlapBox(transform.position + checkPivot, checkSize, 0, whatIsHeavy);
        target.on = isOverlaping;
        if (isOverlaping)
        {
            // Only x and y come from openPosition, and the button keeps its own z. Because speed *
            // deltaTime is a fraction of the remaining gap, the button slows as it arrives. For
            // example, speed 10 at 60 fps closes about 17% per frame.
            button.transform.localPosition = Vector3.Lerp(button.transform.localPosition, new Vector3(openPosition.x, openPosition.y, button.transform.localPosition.z), speed * Time.deltaTime);
        }
        else
        {
            button.transform.localPosition = Vector3.Lerp(button.transform.localPosition, new Vector3(closedPosition.x, closedPosition.y, button.transform.localPosition.z), speed * Time.deltaTime);
        }

    }
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = checkColor;
        Gizmos.DrawCube(transform.position + checkPivot, checkSize);
    }
}
