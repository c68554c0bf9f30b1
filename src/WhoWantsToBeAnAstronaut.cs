/*
 * Runs a listening quiz in which each round a sentence drops from y = 7, its matching picture
 * slides in from the left and the answer images slide in from the right. The sentence's voice clip
 * then plays and input opens. One random image shows the good picture listed for that sentence in
 * goodAndBadIndexes, and all the others show its bad picture. A correct click hides the rest and
 * spawns an effect whose ParticleSystemDone event drives GoodEffectDone, which counts the round
 * and either ends the game or slides everything out and calls DoAsk. A separate button replays the
 * voice clip while input is open.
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

public class WhoWantsToBeAnAstronaut : StarsMainGameScript<int>
{
    public AudioClip[] _clips;
    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;
    public ParticleSystemCleaner goodEffect;
    public GameObject relistenButton;
    public ObjectSequence sentence;
    public ObjectSequence sentenceImage;
    public ObjectSequence[] images;
    /// <summary>
    /// Indexed by sentence index, so it needs one entry per child of sentence. Each entry holds the
    /// image child indexes for the right and the wrong answer.
    /// </summary>
    public GoodAndBadIndexes[] goodAndBadIndexes;
    public float moveTime = 0.6f;
    public int toAsk = 6;

    [SerializeField]
    private int asked = 0;

    private bool canClick = false;

    private Randomizer rndSentence;
    private Randomizer rndBadSentence;


    private int currentSentenceIndex;
    private int correctImageIndex;
    private List<ObjectSequence> alreadyClicked;
    private Vector3[] originalImagePositions;
    private Vector3 originalSentencePosition;
    private Vector3 originalSentenceImagePosition;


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
            // Images wait off-screen at x = 14 and sentenceImage at x = -14. GoodEffectDone uses
            // the same values, so they leave the way they came.
            images[i].transform.position = new Vector3(14, images[i].transform.position.y, images[i].transform.position.z);
        }

        originalSentencePosition = sentence.transform.position;
        sentence.transform.position = new Vector3(sentence.transform.position.x, 7, sentence.transform.position.z);
        originalSentenceImagePosition = sentenceImage.transform.position;
        sentenceImage.transform.position = new Vector3(-14, sentenceImage.transform.position.y, sentenceImage.transform.position.z);

        relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;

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
        // sentence and sentenceImage share this index, so their children must be in the same
        // order.
        sentenceImage.setCurrentChildIndex(currentSentenceIndex);
        correctImageIndex = Random.Range(0, images.Length);

        for (var i = 0; i < images.Length; i++)
        {
            if(!images[i].gameObject.activeSelf)
                images[i].gameObject.SetActive(true);
            // For a sentence whose entry is goodIndex 5 and badIndex 2, the chosen image shows
            // child 5 and every other image shows child 2, so all the wrong images look alike.
            if (i == correctImageIndex)
                images[i].setCurrentChildIndex(goodAndBadIndexes[currentSentenceIndex].goodIndex);
            else
                images[i].setCurrentChildIndex(goodAndBadIndexes[currentSentenceIndex].badIndex);

            images[i].transform.DOMove(originalImagePositions[i], moveTime).SetEase(Ease.Linear);
        }

        sentenceImage.transform.DOMove(originalSentenceImagePosition, moveTime).SetEase(Ease.Linear);
        // The voice and input start together once the sentence arrives; the other two tweens run
        // for the same moveTime.
        sentence.transform.DOMove(originalSentencePosition, moveTime).SetEase(Ease.Linear).OnComplete(() =>
        {
            _soundClips[currentSentenceIndex].Play();
            canClick = true;
        } );
    }

    private void ImageClicked(ObjectSequence target, MouseEventType type)
    {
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

                // The next round waits for the effect's own completion event rather than a timer.
                Instantiate(goodEffect, target.transform.position, Quaternion.identity).ParticleSystemDone +=
                    GoodEffectDone;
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

    private void GoodEffectDone(ParticleSystemEvent target)
    {
        // Counted after the answer, so with toAsk 6 the end of the sixth correct effect calls die.
        asked++;
        if (asked >= toAsk)
        {
            Debug.Log("END GAME GOOD!");
            die();
        }
        else
        {
            foreach (var o in images)
                o.transform.DOMove(new Vector3(14, o.transform.position.y, o.transform.position.z), moveTime);

            sentenceImage.transform.DOMove(new Vector3(-14, sentenceImage.transform.position.y, sentenceImage.transform.position.z), moveTime).SetEase(Ease.Linear);
            sentence.transform.DOMove(new Vector3(sentence.transform.position.x, 7, sentence.transform.position.z),
                moveTime).SetEase(Ease.Linear).OnComplete(DoAsk);
        }
    }

    /// <summary>
    /// Serializable so that the per-sentence index pairs can be edited in the Unity Inspector.
    /// </summary>
    [Serializable]
    public struct GoodAndBadIndexes
    {
        public int goodIndex;
        public int badIndex;
    }

    private void DoRelisten(GameObject target, MouseEventType type)
    {
        // Replays only while answers are open, so it does nothing during the slide-in or after a
        // correct click.
        if (type == MouseEventType.MouseUp && canClick)
        {
            // Skipped while the clip is still playing, so repeated presses don't restart or stack
            // it.
            if (!_sManager.IsPlaying(_soundClips[currentSentenceIndex]))
            {
                _soundClips[currentSentenceIndex].Play();
            }
        }
    }
}
