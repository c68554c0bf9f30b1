/*
 * Runs a picture-matching game. Each round shows one randomly drawn sentence and fills every image
 * slot with a picture: one slot gets the sentence's own index and the rest get distinct other
 * indices. Start saves the home positions of the slots and the sentence, parks them at x 14 and x
 * -14, hooks every image to ImageClicked and calls DoAsk, which lays out the round and slides
 * everything home before unlocking input. A wrong pick hides that slot and leaves input open. The
 * right pick locks input, highlights its frame, hides the other slots and plays the sentence's
 * clip; when the clip ends, SoundComplet either ends the game or slides everything away and calls
 * DoAsk.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using EduUtils.Events;
using EduUtils.DataManager;
using DG.Tweening;
using EduUtils.Sound;
using EduUtils.Visual;
using EduUtils.Interface;
using EduUtils.GameUtil;

public class WhichIsTheRightWord : StarsMainGameScript<int>
{
    /// <summary>
    /// Rounds finished with a correct pick; it is raised only in SoundComplet, since a round ends
    /// only when the right image is found.
    /// </summary>
    [SerializeField]
    private int asked;

    [SerializeField]
    public float moveTime = 0.6f;

    [SerializeField]
    public int toAsk = 6;

    public AudioClip[] _clips;
    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;

    public ParticleSystemCleaner goodEffect;
    public ObjectSequence sentence;

    /// <summary>
    /// Parallel to images and cadre by position: entry i moves and hides the slot whose picture is
    /// images[i].
    /// </summary>
    public GameObject[] imageParents;
    public ObjectSequence[] images;

    /// <summary>
    /// One frame per slot; child 0 is the plain frame, and child 1 is set on the correct pick.
    /// </summary>
    public ObjectSequence[] cadre;

    private bool canClick;

    private Randomizer rndSentence;

    private Randomizer rndBadSentence;

    private int currentSentenceIndex;

    private int correctImageIndex;

    /// <summary>
    /// Images already picked wrongly this round; DoAsk rebuilds it empty.
    /// </summary>
    private List<ObjectSequence> alreadyClicked;

    private Vector3[] originalImagePositions;

    private Vector3 originalSentencePosition;

    #region Private Fields
    private SoundManager _sManager;
    private List<SoundClip> _soundClips;

    private SoundClip _goodFXSoundclip;
    private SoundClip _badFXSoundclip;
    #endregion

    private void Start()
    {
        SoundManager.reset();
        _sManager = SoundManager.getInstance();

        _soundClips = _sManager.addSounds(_clips, CHANNELS.VOICE);
        _goodFXSoundclip = _sManager.addSound(_goodFXClip, CHANNELS.SFX);
        _badFXSoundclip = _sManager.addSound(_badFXClip, CHANNELS.SFX);

        originalImagePositions = new Vector3[images.Length];
        for (int i = 0; i < images.Length; i++)
        {
            images[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += ImageClicked;

            // The home position is saved before parking so DoAsk can slide each slot back to it.
            originalImagePositions[i] = imageParents[i].transform.position;
            imageParents[i].transform.position = new Vector3(14,
                imageParents[i].transform.position.y,
                imageParents[i].transform.position.z);
        }

        originalSentencePosition = sentence.transform.position;
        sentence.transform.position = new Vector3(-14, sentence.transform.position.y, sentence.transform.position.z);

        rndSentence = new Randomizer(sentence.children, true);
        // Distractor pictures come from this second randomizer over the same children, leaving
        // rndSentence for the sentence draws.
        rndBadSentence = new Randomizer(sentence.children, true);

        DoAsk();
    }


    private void DoAsk()
    {
        RegisterQuestion();

        alreadyClicked = new List<ObjectSequence>();

        currentSentenceIndex = rndSentence.getRandom(false);

        sentence.setCurrentChildIndex(currentSentenceIndex);

        // The int upper bound is exclusive, so any slot from 0 to images.Length - 1 can hold the
        // match.
        correctImageIndex = Random.Range(0, images.Length);

        int index;

        // Seeded with the sentence index so no distractor can repeat the right picture. With 3
        // slots, sentence 4 and correct slot 1, slots 0 and 2 get two different indices, neither
        // of them 4.
        List<int> alreadyRandom = new List<int>();
        alreadyRandom.Add(currentSentenceIndex);
        for (int i = 0; i < images.Length; i++)
        {
            // Slots hidden by the previous round's picks are shown again.
            if (!imageParents[i].activeSelf)
            {
                imageParents[i].SetActive(true);
            }
            if (cadre[i].CurrentChildIndex != 0)
            {
                cadre[i].setCurrentChildIndex(0);
            }
            if (i == correctImageIndex)
            {
                images[i].setCurrentChildIndex(currentSentenceIndex);
            }
            else
            {
                // Redraws until the index is unused, which needs at least images.Length distinct
                // indices among the sentence children.
                do
                {
                    index = rndBadSentence.getRandom(false);
                }
                while (alreadyRandom.Contains(index));
                alreadyRandom.Add(index);
                images[i].setCurrentChildIndex(index);
            }

            imageParents[i].transform.DOMove(originalImagePositions[i], moveTime).SetEase(Ease.Linear);
        }

        // Input opens only once the sentence has slid home; the slots move over the same moveTime.
        sentence.transform.DOMove(originalSentencePosition, moveTime).SetEase(Ease.Linear).OnComplete(delegate
        {
            canClick = true;
        });
    }

    private void ImageClicked(ObjectSequence target, MouseEventType type)
    {
        // The alreadyClicked check ignores further presses on a slot already found wrong.
        if (type == MouseEventType.MOUSE_DOWN && canClick && !alreadyClicked.Contains(target))
        {
            // The position of the clicked sequence in images is its slot number, compared with
            // correctImageIndex and used for the parallel arrays.
            int index = System.Array.IndexOf(images, target);

            if (index == correctImageIndex)
            {
                canClick = false;
                Debug.Log("Good click!");
                _goodFXSoundclip.Play();

                RegisterAnswer(index, true);

                cadre[index].setCurrentChildIndex(1);

                for (int i = 0; i < imageParents.Length; i++)
                {
                    if (i != index)
                    {
                        imageParents[i].SetActive(false);
                    }
                }

                Instantiate(goodEffect, target.transform.position, Quaternion.identity);

                // The round continues only when the sentence clip finishes, through SoundComplet.
                _soundClips[currentSentenceIndex].Play().SoundComplete += SoundComplet;
            }
            else
            {
                Debug.Log("Bad click!");
                _badFXSoundclip.Play();

                RegisterAnswer(index, false);
                imageParents[index].SetActive(false);
                // canClick stays true, so the player can keep picking among the remaining slots.
                alreadyClicked.Add(target);
            }
        }
    }

    private void SoundComplet(AudibleSound sound)
    {
        asked++;
        if (asked >= toAsk)
        {
            Debug.Log("END GAME GOOD!");
            die();
            return;
        }

        for (int i = 0; i < images.Length; i++)
        {
            // Slides the slots back to x 14 and the sentence to x -14, where Start parked them;
            // DoAsk runs when the sentence arrives.
            imageParents[i].transform.DOMove(new Vector3(14,
                imageParents[i].transform.position.y,
                imageParents[i].transform.position.z), moveTime);
        }

        sentence.transform.DOMove(new Vector3(-14, sentence.transform.position.y, sentence.transform.position.z), moveTime).SetEase(Ease.Linear).OnComplete(DoAsk);
    }
}
