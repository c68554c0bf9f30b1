/*
 * Runs a quiz where a sentence drops from y = 10 and images rise from y = -8. One random image
 * shows the picture for the sentence and the others show pictures of different sentences. Sentence
 * index and image child index share one numbering, so each image sequence needs a child for every
 * sentence child. A correct click hides the rest and plays that sentence's voice clip. When the
 * clip completes, SoundComplet counts the round and either ends the game or slides everything out
 * and calls DoAsk; canClick opens when the sentence tween finishes and closes on the correct
 * click.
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

public class RightWordForImage : StarsMainGameScript<int>
{
    public AudioClip[] _clips;
    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;
    public ParticleSystemCleaner goodEffect;
    public ObjectSequence sentence;
    public ObjectSequence[] images;
    public float moveTime = 0.6f;
    public int toAsk = 6;

    [SerializeField]
    private int asked = 0;

    private bool canClick = false;

    private Randomizer rndSentence;
    /// <summary>
    /// Kept apart from rndSentence, so wrong pictures come from their own randomizer over the same
    /// children.
    /// </summary>
    private Randomizer rndBadSentence;


    private int currentSentenceIndex;
    private int correctImageIndex;
    private List<ObjectSequence> alreadyClicked;
    private Vector3[] originalImagePositions;
    private Vector3 originalSentencePosition;


    private SoundManager _sManager;

    private List<SoundClip> _soundClips;
    private SoundClip _goodFXSoundclip;
    private SoundClip _badFXSoundclip;

    private void Start()
    {
        SoundManager.reset();
        _sManager = SoundManager.getInstance();
        _soundClips = _sManager.addSounds(_clips, "VOICE");
        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");

        originalImagePositions = new Vector3[images.Length];
        for (int i = 0; i < images.Length; i++)
        {
            images[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += ImageClicked;
            originalImagePositions[i] = images[i].transform.position;
            images[i].transform.position = new Vector3(images[i].transform.position.x, -8, images[i].transform.position.z);
        }

        originalSentencePosition = sentence.transform.position;
        sentence.transform.position = new Vector3(sentence.transform.position.x, 10, sentence.transform.position.z);

        rndSentence = new Randomizer(sentence.children, true);
        rndBadSentence = new Randomizer(sentence.children, true);
        
        DoAsk();
    }

    private void DoAsk()
    {
        RegisterQuestion();
        alreadyClicked = new List<ObjectSequence>();
        currentSentenceIndex = rndSentence.getRandom(false);
        sentence.setCurrentChildIndex(currentSentenceIndex);
        correctImageIndex = Random.Range(0, images.Length);

        int badRndIdx;
        // Starts with the current sentence so no wrong image shows the right picture, and grows
        // with each wrong pick so the wrong images all differ. With 3 images and sentence 4, two
        // distinct indexes other than 4 are drawn.
        List<int> alreadyGoodIndex = new List<int>();
        alreadyGoodIndex.Add(currentSentenceIndex);

        for (var i = 0; i < images.Length; i++)
        {
            if(!images[i].gameObject.activeSelf)
                images[i].gameObject.SetActive(true);
            if (i == correctImageIndex)
                images[i].setCurrentChildIndex(currentSentenceIndex);
            else
            {
                // Loops until it gets an unused index, which needs at least as many sentence
                // children as images.
                do
                {
                    badRndIdx = rndBadSentence.getRandom(false);
                } while (alreadyGoodIndex.Contains(badRndIdx));
                alreadyGoodIndex.Add(badRndIdx);
                images[i].setCurrentChildIndex(badRndIdx);
            }

            images[i].transform.DOMove(originalImagePositions[i], moveTime).SetEase(Ease.Linear);
        }

        // Input is enabled only when the sentence finishes sliding in.
        sentence.transform.DOMove(originalSentencePosition, moveTime).SetEase(Ease.Linear).OnComplete(() => canClick = true);
    }

    private void ImageClicked(ObjectSequence target, MouseEventType type)
    {
        // Only mouse-up counts, and an image already rejected this round is ignored until DoAsk
        // clears the list.
        if (type == MouseEventType.MouseUp && canClick && !alreadyClicked.Contains(target))
        {
            int tIndex = Array.IndexOf(images, target);

            if (tIndex == correctImageIndex)
            {
                canClick = false;
                Debug.Log("Good click!");
                _goodFXSoundclip.Play();
                RegisterAnswer(tIndex, true);

                for (var i = 0; i < images.Length; i++)
                {
                    if (i != tIndex)
                        images[i].gameObject.SetActive(false);
                }

                Instantiate(goodEffect, target.transform.position, Quaternion.identity);

                // SoundComplet is the only route to the next round, so the correct image stays
                // shown until the voice clip ends.
                _soundClips[currentSentenceIndex].Play().SoundComplete += SoundComplet;
            }
            else
            {
                Debug.Log("Bad click!");
                _badFXSoundclip.Play();

                RegisterAnswer(tIndex, false);

                images[tIndex].gameObject.SetActive(false);
                alreadyClicked.Add(target);
            }
        }
    }

    private void SoundComplet(AudibleSound sound)
    {
        // Rounds are counted here, after the answer, so with toAsk 6 the game ends once the sixth
        // voice clip ends.
        asked++;
        if (asked >= toAsk)
        {
            Debug.Log("END GAME GOOD!");
            die();
        }
        else
        {
            foreach (var o in images)
                o.transform.DOMove(new Vector3(o.transform.position.x, -8, o.transform.position.z), moveTime);

            // The slide-out reuses the start-up offsets, and DoAsk runs only when the sentence
            // tween completes.
            sentence.transform.DOMove(new Vector3(sentence.transform.position.x, 10, sentence.transform.position.z),
                moveTime).SetEase(Ease.Linear).OnComplete(DoAsk);
        }
    }
}
