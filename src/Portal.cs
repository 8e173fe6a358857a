using UnityEngine;

public class Portal : MonoBehaviour
{
    public bool on;
    private BoxCollider2D _coll;
    private Animator anim;

    // Start is called before the first frame update
    void Start()
    {
        _coll = GetComponent<BoxCollider2D>();
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // Collider is active only while the portal is off, so a lit portal stops blocking and can
        // be passed.
        _coll.enabled = !on;
        anim.SetBool("On", on);
    }
}
