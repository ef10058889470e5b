using UnityEngine;

/// <summary>
/// A class that holds the information of a speechbubble, such as the Text, the talking person and the duration of the text. Adds itself to the list of bubbles in the BubbleManagerScript when the player triggers it.
/// </summary>
public class SpeechBubbleScript : MonoBehaviour
{
    public enum talkingPerson                       // An enum containing the possible characters for displaying theyr name.
    {
        god, eye, rabbit
    }
    public talkingPerson talker;        // Who is talking.
    public string text;                 // The text that he speaks.
    public float shownDurationInS;      // How long the bubble is displayed (time in seconds).

    void OnTriggerEnter2D(Collider2D coll)
    {
        // Every entry by an object tagged "Player" adds this bubble again, so re-entering shows it
        // again.
        if (coll.tag == "Player")       // The player activates it, add itself to the current existing and fading Bubbles.
        {
            BubbleManagerScript.instance.AddBubbleToList(this);
        }
    }
}
