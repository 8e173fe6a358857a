/*
 * Holds the player, wisp and enemy start positions that Player reads when this camera trigger is
 * entered, and draws them in the editor.
 */
using UnityEngine;

public class Level : MonoBehaviour
{
    public Vector3 playerPosition;
    public Vector3 wispPosition;
    public Vector3 enemyPosition;
    public float area;
    public float grid = 0.32f;

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        // Snaps each axis to the grid for display only, e.g. x 1.0 with grid 0.32 draws at 0.96;
        // Player uses the raw values.
        Gizmos.DrawSphere(new Vector3((Mathf.Round(playerPosition.x / grid) * grid), (Mathf.Round(playerPosition.y / grid) * grid), (Mathf.Round(playerPosition.z / grid) * grid)), area);
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(new Vector3((Mathf.Round(wispPosition.x / grid) * grid), (Mathf.Round(wispPosition.y / grid) * grid), (Mathf.Round(wispPosition.z / grid) * grid)), area);
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(new Vector3((Mathf.Round(enemyPosition.x / grid) * grid), (Mathf.Round(enemyPosition.y / grid) * grid), (Mathf.Round(enemyPosition.z / grid) * grid)), area);
    }
}
