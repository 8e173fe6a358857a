using UnityEngine;

[ExecuteInEditMode]
public class SnapToGrid : MonoBehaviour
{
    public float grid = 0.32f;

    // Start is called before the first frame update
    void Start()
    {
        // ExecuteInEditMode runs this in play too; disabling here limits snapping to editing.
        if (Application.isPlaying)
        {
            enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        var pos = transform.position;

        // Example with grid 0.32: x 0.5 gives 0.5/0.32 ≈ 1.56, rounds to 2, so 0.64. A grid of
        // zero yields NaN.
        transform.position = new Vector3(
            Mathf.Round(pos.x / grid) * grid,
            Mathf.Round(pos.y / grid) * grid,
            Mathf.Round(pos.z / grid) * grid
            );
    }
}
