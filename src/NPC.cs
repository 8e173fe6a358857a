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
        // The dialogue runs once per NPC; end is set after it finishes, and re-entering while a
        // dialogue runs starts none.
        if (collision.tag != null && collision.tag == "Player" && !end && !dialogueSystem.inDialogue)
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
