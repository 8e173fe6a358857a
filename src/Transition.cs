using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Transition : MonoBehaviour
{
    public Dialogue mainDialogue;
    public int dialogue;
    public string scene;
    // Start is called before the first frame update
    void Start()
    {
        // Overrides any inspector value with the first Dialogue found; Rotine needs one in the
        // scene.
        mainDialogue = FindObjectOfType<Dialogue>();
        StartCoroutine(Rotine());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Order: wait 2 s, play the dialogue to its end, wait 3 s, then load the scene.
    /// </summary>
    IEnumerator Rotine()
    {
        yield return new WaitForSeconds(2);
        yield return StartCoroutine(mainDialogue.ShowDialogue(dialogue));
        yield return new WaitForSeconds(3);
        SceneManager.LoadScene(scene);
    }
}
