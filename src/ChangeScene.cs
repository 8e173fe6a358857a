/*
 * Loads the scene named in the Inspector when a Player-tagged collider enters this trigger, after
 * clearing the stored start positions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeScene : MonoBehaviour
{

    public string scene;
    public Player player;
    public Wisp wisp;

    private void Start()
    {
        player = FindObjectOfType<Player>();
        wisp = FindObjectOfType<Wisp>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag != null && collision.tag == "Player")
        {
            StartCoroutine(LoadScene());
        }
    }

    IEnumerator LoadScene()
    {
        yield return new WaitForSeconds(0);
        // Zero marks a start as unset, so Player and Enemy take their own placed positions in the
        // new scene.
        player.ChangeStartPosition(Vector3.zero);
        wisp.ChangeStartPosition(Vector3.zero);
        Enemy.startPosition = Vector3.zero;
        player.ChangeCameraStartPosition(Vector3.zero);
        SceneManager.LoadScene(scene);
    }
}
