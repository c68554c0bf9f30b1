/*
 * Runs a picture quiz in which a sentence drops in from above and the buttons rise from below.
 * Each round one randomly chosen button shows the picture that matches the sentence, and the rest
 * show the alternative picture. Start registers the sounds, hooks the button clicks and parks
 * everything off-screen, then DoAsk opens the first round. A correct click hides the other buttons
 * and plays the sentence's voice clip. When that clip ends, SoundComplete either ends the game or
 * slides everything out and calls DoAsk again; canClick gates input from the end of the sentence
 * tween until the correct answer.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using Random = UnityEngine.Random;

public class BakerSellsbread : StarsMainGameScript<int>
{
    public AudioClip[] _clips;
    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;
    public ParticleSystemCleaner goodEffect;
    public ObjectSequence sentence;
    public ObjectSequence[] buttons;
    public GameObject[] buttonParents;
    public float moveTime = 0.7f;
    /// <summary>
    /// Number of rounds. asked is raised at the start of each round in DoAsk, so with 6 the game
    /// ends when the voice clip of the sixth correct answer finishes.
    /// </summary>
    public int toAsk = 6;

    [SerializeField]
    private int asked = 0;

    private bool canClick = false;

    private Randomizer rndSentence;


    private int currentSentenceIndex;
    private int correctImageIndex;
    private List<ObjectSequence> alreadyClicked;
    private Vector3[] originalButtonPositions;
    private Vector3 originalSentencePosition;


    private SoundManager _sManager;

    private List<SoundClip> _soundClips;
    private SoundClip _goodFXSoundclip;
    private SoundClip _badFXSoundclip;

    private void Start()
    {
        SoundManager.reset();
        _sManager = SoundManager.getInstance();
        // Voice clips are looked up by sentence index, so _clips must be ordered like the children
        // of sentence.
        _soundClips = _sManager.addSounds(_clips, "VOICE");
        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");

        originalButtonPositions = new Vector3[buttonParents.Length];
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += ButtonClicked;
            originalButtonPositions[i] = buttonParents[i].transform.position;
            // The off-screen y of -8 is reused in SoundComplete, so the buttons leave the same way
            // they arrived.
            buttonParents[i].transform.position = new Vector3(buttonParents[i].transform.position.x, -8,
                buttonParents[i].transform.position.z);
        }

        originalSentencePosition = sentence.transform.position;
        sentence.transform.position = new Vector3(sentence.transform.position.x, 8, sentence.transform.position.z);

        rndSentence = new Randomizer(sentence.children, true);
        
        DoAsk();
    }

    private void DoAsk()
    {
        asked++;
        RegisterQuestion();
        alreadyClicked = new List<ObjectSequence>();
        currentSentenceIndex = rndSentence.getRandom(false);
        sentence.setCurrentChildIndex(currentSentenceIndex);
        correctImageIndex = Random.Range(0, buttons.Length);

        for (var i = 0; i < buttons.Length; i++)
        {
            if(!buttonParents[i].activeSelf)
                buttonParents[i].SetActive(true);
            // Each sentence owns two adjacent button children: index 2n is the matching picture
            // and 2n+1 the other one. For sentence 3 the correct button shows child 6 and every
            // other button shows child 7.
            if (i == correctImageIndex)
                buttons[i].setCurrentChildIndex(2 * currentSentenceIndex);
            else
                buttons[i].setCurrentChildIndex(2 * currentSentenceIndex + 1);

            buttonParents[i].transform.DOMove(originalButtonPositions[i], moveTime).SetEase(Ease.Linear);
        }

        // Clicks are enabled only once the sentence has finished sliding in; the button tweens
        // last the same moveTime.
        sentence.transform.DOMove(originalSentencePosition, moveTime).SetEase(Ease.Linear).OnComplete(() =>
        {
            canClick = true;
        } );
    }

    private void ButtonClicked(ObjectSequence target, MouseEventType type)
    {
        // Only mouse-up counts, and a wrong button already clicked this round is ignored;
        // alreadyClicked is reset in each DoAsk.
        if (type == MouseEventType.MouseUp && canClick && !alreadyClicked.Contains(target))
        {
            int tIndex = Array.IndexOf(buttons, target);

            if (tIndex == correctImageIndex)
            {
                // Cleared first so that further clicks are ignored while the reward and the voice
                // clip play.
                canClick = false;
                Debug.Log("Good click!");
                _goodFXSoundclip.Play();
                RegisterAnswer(tIndex, true);

                for (var i = 0; i < buttonParents.Length; i++)
                {
                    if (i != tIndex)
                        buttonParents[i].SetActive(false);
                }

                Instantiate(goodEffect, target.transform.position, Quaternion.identity);
                // Switches the shown sentence's own sequence to its second child, so each sentence
                // child must itself carry an ObjectSequence with at least two children.
                sentence.CurrentChild.GetComponent<ObjectSequence>().setCurrentChildIndex(1);
                // The round only advances when this voice clip raises SoundComplete.
                _soundClips[currentSentenceIndex].Play().SoundComplete += SoundComplete;
            }
            else
            {
                Debug.Log("Bad click!");
                _badFXSoundclip.Play();

                RegisterAnswer(tIndex, false);

                // A wrong button is hidden and remembered; DoAsk shows it again next round.
                buttonParents[tIndex].SetActive(false);
                alreadyClicked.Add(target);
            }
        }
    }

    private void SoundComplete(AudibleSound sound)
    {
        if (asked >= toAsk)
        {
            Debug.Log("END GAME GOOD!");
            die();
        }
        else
        {
            foreach (var o in buttonParents)
                o.transform.DOMove(new Vector3(o.transform.position.x, -8, o.transform.position.z), moveTime);

            // The next round starts from this tween's completion, so DoAsk waits until the
            // sentence is back at y = 8.
            sentence.transform.DOMove(new Vector3(sentence.transform.position.x, 8, sentence.transform.position.z),
                moveTime).SetEase(Ease.Linear).OnComplete(DoAsk);
        }
    }
}
