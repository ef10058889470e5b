/*
 * Shows speech bubbles one at a time from the activeBubbles queue. The head of the queue appears
 * in the UI panel matching its talker. Update removes the head once its shownDurationInS has
 * elapsed, then shows the next one. Start seeds the queue with five intro lines. Other code
 * appends lines through AddBubbleToList, which ignores a bubble it has accepted before.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BubbleManagerScript : MonoBehaviour {

    /// <summary>
    /// Only the first instance whose Start runs keeps this reference. Later ones leave it
    /// unchanged.
    /// </summary>
    public static BubbleManagerScript instance { get; private set; }

    public Text bubbleUIGodText;
    public Text bubbleUIEyeText;
    public Text bubbleUIRabbitText;

    private GameObject bubbleUIGod;
    private GameObject bubbleUIEye;
    private GameObject bubbleUIRabbit;

    private float showTimer;

    /// <summary>
    /// True while the queue's head is on screen. When the queue empties it becomes false and Update
    /// stops timing.
    /// </summary>
    private bool massageIsShowing;

    public List<SpeechBubbleScript> activeBubbles = new List<SpeechBubbleScript>();

    /// <summary>
    /// Holds bubbles accepted by AddBubbleToList. The intro bubbles from Start are never added
    /// here.
    /// </summary>
    List<SpeechBubbleScript> alreadyUsed = new List<SpeechBubbleScript>();

    // Use this for initialization
    void Start () {

        if (instance == null)
        {
            instance = this;
        }


        // Each Text sits inside its bubble panel, so the parent is the object that gets shown and
        // hidden.
        bubbleUIGod = bubbleUIGodText.gameObject.transform.parent.gameObject;
        bubbleUIEye = bubbleUIEyeText.gameObject.transform.parent.gameObject;
        bubbleUIRabbit = bubbleUIRabbitText.gameObject.transform.parent.gameObject;


        bubbleUIEye.SetActive(false);
        bubbleUIGod.SetActive(false);
        bubbleUIRabbit.SetActive(false);


        SpeechBubbleScript welcome = new SpeechBubbleScript() { talker = SpeechBubbleScript.talkingPerson.god, text = "Welcome to Radio Rabbit!", shownDurationInS = 5};
        activeBubbles.Add(welcome);

        SpeechBubbleScript twoPlayerNote = new SpeechBubbleScript() { talker = SpeechBubbleScript.talkingPerson.god, text = "This is a two player local Co-Op Game! ", shownDurationInS = 4 };
        activeBubbles.Add(twoPlayerNote);

        SpeechBubbleScript controllerNote = new SpeechBubbleScript() { talker = SpeechBubbleScript.talkingPerson.god, text = "Do you have your controllers ready?", shownDurationInS = 5 };
        activeBubbles.Add(controllerNote);

        SpeechBubbleScript eyeMove = new SpeechBubbleScript() { talker = SpeechBubbleScript.talkingPerson.eye, text = "Rabbit move (Left Stick)", shownDurationInS = 4 };
        activeBubbles.Add(eyeMove);

        SpeechBubbleScript rabbitMove = new SpeechBubbleScript() { talker = SpeechBubbleScript.talkingPerson.rabbit, text = "Eye move (Left Stick)", shownDurationInS = 4 };
        activeBubbles.Add(rabbitMove);



        DisplayNextMassage();


    }
	
	// Update is called once per frame
	void Update () {

        if (massageIsShowing)
        {
            // The head stays on screen for its own duration. For example, the welcome line shows
            // for 5 s before the two-player note.
            if (showTimer >= activeBubbles[0].shownDurationInS)
            {
                showTimer = 0;
                activeBubbles.Remove(activeBubbles[0]);


                DisplayNextMassage();
            }
            else
            {

                showTimer += Time.deltaTime;


            }
        }

    }

    /// <summary>
    /// Hides all three panels first, so only the talker of the current head is ever visible.
    /// </summary>
    void DisplayNextMassage()
    {
        bubbleUIEye.SetActive(false);
        bubbleUIGod.SetActive(false);
        bubbleUIRabbit.SetActive(false);

        if (activeBubbles.Count > 0)
        {
            switch (activeBubbles[0].talker)
            {
                case SpeechBubbleScript.talkingPerson.god:
                    bubbleUIGod.SetActive(true);
                    bubbleUIGodText.text = activeBubbles[0].text;
                    break;
                case SpeechBubbleScript.talkingPerson.eye:
                    bubbleUIEye.SetActive(true);
                    bubbleUIEyeText.text = activeBubbles[0].text;
                    break;
                case SpeechBubbleScript.talkingPerson.rabbit:
                    bubbleUIRabbit.SetActive(true);
                    bubbleUIRabbitText.text = activeBubbles[0].text;
                    break;
                default:
                    break;
            }

            massageIsShowing = true;
        }
        else
        {
            massageIsShowing = false;
        }


   
    }


    public void AddBubbleToList(SpeechBubbleScript _bubble)
    {
        if (alreadyUsed.Contains(_bubble)) {
            return;
        }


        activeBubbles.Add(_bubble);
        alreadyUsed.Add(_bubble);

        // If the queue was empty, the new bubble shows at once with showTimer at 0. Otherwise the
        // current head is simply shown again and keeps its elapsed time.
        DisplayNextMassage();

    }

}
