using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NPC : MonoBehaviour
{

    public int dialogue;
    public float delay;
    private Dialogue dialogueSystem;
    private bool end;

    public Animator anim;

    private void Start()
    {
        dialogueSystem = FindObjectOfType<Dialogue>();
    }

    void Update()
    {
        if (anim != null)
        {
            anim.SetBool("End", end);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The dialogue runs once per NPC; end is set only after it finishes, so re-entering
        // mid-dialogue starts it again.
        if (collision.tag != null && collision.tag == "Player" && !end)
        {
            StartCoroutine(Talk());
        }
    }

    private IEnumerator Talk()
    {
        yield return StartCoroutine(dialogueSystem.ShowDialogue(dialogue));
        end = true;
    }
}
