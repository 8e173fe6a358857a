/*
 * Plays numbered dialogues from a text asset as a coroutine. A block starts at *N. Quoted text is
 * typed one character per delay and then waits for Jump. %seconds% hides the box and pauses,
 * (name) swaps the portrait sprite, and the next * ends the block. Update copies the growing text
 * into the UI each frame, and inDialogue stays raised for the whole run so other scripts can
 * freeze while it plays.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Dialogue : MonoBehaviour
{

    public List<Sprite> Portraits;

    public TextAsset dialoguesAsset;
    public string dialogues;
    public int dialogue;
    public Text messageText;
    public Image messagePortrait;
    public string textToPrint;
    public float messageDelay;
    /// <summary>
    /// Per-character delay for the current message; reset to messageDelay at each opening quote and
    /// set to zero by Jump.
    /// </summary>
    private float _currentMessageDelay;

    public Animator dialogueBoxAnimator;

    public bool inDialogue;

    void Start()
    {
        dialogues = dialoguesAsset.ToString();
        _currentMessageDelay = messageDelay;
    }

    void Update()
    {
        messageText.text = textToPrint;

        if (Input.GetButtonDown("Jump"))
        {
            // Dropping the delay to zero speeds out the rest of the current message.
            _currentMessageDelay = 0;
        }
    }

    public void ShowMessange(int dialogueNumber)
    {
        StartCoroutine(ShowDialogue(dialogueNumber));
    }

    public IEnumerator ShowDialogue(int dialogueNumber)
    {
        // The +2 skips the asterisk and one digit; for *12 the extra 2 is then skipped by the
        // final else branch.
        int startPoint = dialogues.IndexOf("*" + dialogueNumber) + 2;

        bool ended = false;
        textToPrint = "";

        inDialogue = true;

        for (int i = startPoint; !ended;)
        {
            if (dialogues[i].ToString() == "'")
            {
                i++;
                textToPrint = "";
                _currentMessageDelay = messageDelay;
                dialogueBoxAnimator.SetBool("On", true);

                bool letterEnd = false;

                while (!letterEnd)
                {
                    if (dialogues[i].ToString() != "'")
                    {
                        textToPrint += dialogues[i].ToString();
                        // The delay is read after each character, so a Jump press mid-message
                        // takes effect from the next one.
                        i++; yield return new WaitForSeconds(_currentMessageDelay);
                    }
                    else
                    {
                        i++;
                        letterEnd = true;
                    }
                }

                print(textToPrint);

                // Holds on the finished message until Jump is pressed.
                yield return StartCoroutine(WaitForButtonDown("Jump"));
            }
            else if (dialogues[i].ToString() == "*")
            {
                ended = true;
            }
            else if (dialogues[i].ToString() == "%")
            {
                i++;
                string seconds = "";
                bool secondsEnd = false;

                while (!secondsEnd)
                {
                    if (dialogues[i].ToString() != "%")
                    {
                        seconds += dialogues[i].ToString();
                        i++;
                    }
                    else
                    {
                        i++;
                        // Text such as %1.5% closes the box and waits 1.5 seconds before reading
                        // on.
                        dialogueBoxAnimator.SetBool("On", false);
                        // The invariant culture reads "1.5" the same on every device.
                        yield return new WaitForSeconds(float.Parse(seconds, System.Globalization.CultureInfo.InvariantCulture));
                        secondsEnd = true;
                    }
                }
            }
            else if (dialogues[i].ToString() == "(")
            {
                i++;
                string name = "";
                bool portraitEnd = false;

                while (!portraitEnd)
                {
                    if (dialogues[i].ToString() != ")")
                    {
                        name += dialogues[i].ToString();
                        i++;
                    }
                    else
                    {
                        i++;
                        dialogueBoxAnimator.SetBool("On", false);
                        yield return new WaitForSeconds(0.2f);

                        // A sprite whose name matches the text in parentheses is used; any other
                        // name falls back to the sprite named Npc.
                        if (Portraits.Where(newPortrait => newPortrait.name == name).SingleOrDefault())
                        {
                            messagePortrait.sprite = Portraits.Where(newPortrait => newPortrait.name == name).SingleOrDefault();
                        }
                        else
                        {
                            messagePortrait.sprite = Portraits.Where(newPortrait => newPortrait.name == "Npc").SingleOrDefault();
                        }
                        portraitEnd = true;
                    }
                }
            }
            else
            {
                // Characters outside the markers, such as line breaks, are skipped.
                i++;
            }
        }

        // Hides the box and waits 0.2 seconds, then clears inDialogue so Player input resumes.
        dialogueBoxAnimator.SetBool("On", false);
        yield return new WaitForSeconds(0.2f);
        inDialogue = false;
    }

    private IEnumerator WaitForButtonDown(string keyCode)
    {
        // Polls once per frame.
        while (!Input.GetButtonDown(keyCode))
        {
            yield return null;
        }
    }
}
