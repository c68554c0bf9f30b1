/*
 * Runs a round-based matching quiz with a sentence sequence above and several image sequences
 * below. Start stores the resting positions, parks the sentence at y = 8 and the images at y = -8,
 * and calls DoAsk. DoAsk picks a sentence, gives one image the correct picture and the others
 * distinct wrong ones, and slides everything in, unlocking clicks when the sentence arrives. A
 * correct press locks the round and plays the sentence's voice clip. That clip's SoundComplete
 * either ends the game or slides everything out, and DoAsk runs again when the sentence has left.
 */
using EduUtils.Visual;
using UnityEngine;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.GameUtil;


public class ChooseTheRightOneFromThree : StarsMainGameScript<int>
{
    public AudioClip[] _clips;
    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;

    public float moveTime = 0.6f;



    private SoundManager _sManager;
    private System.Collections.Generic.List<SoundClip> _soundClips;
    private SoundClip _goodFXSoundclip;
    private SoundClip _badFXSoundclip;

    public ParticleSystemCleaner goodEffect;
    public ObjectSequence sentence;
    public ObjectSequence[] images;

    public int toAsk = 6;
    [SerializeField]
    private int asked = 0;

    /// <summary>
    /// Set true only by the OnComplete of the sentence slide-in, and set false on a correct press.
    /// </summary>
    bool canClick = false;

    Randomizer rndSentence;

    int currentSentenceIndex;
    int correctImageIndex;

    System.Collections.Generic.List<ObjectSequence> alreadyClicked;

    Vector3[] originalImagePositions;
    Vector3 originalSentencePosition;

    void Start()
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
            images[i].transform.position = new Vector3(images[i].transform.position.x, -8f, images[i].transform.position.z);
        }
        originalSentencePosition = sentence.transform.position;
        sentence.transform.position = new Vector3(sentence.transform.position.x, 8f, sentence.transform.position.z);


        // Sentence indices are drawn over the sentence sequence's children; the same index selects
        // the voice clip and the block of image children.
        rndSentence = new Randomizer(sentence.children, true);
        DoAsk();
    }

    void DoAsk()
    {
        // Counting at round start means the game ends after the correct answer of round toAsk.
        asked++;

        RegisterQuestion();

        alreadyClicked = new System.Collections.Generic.List<ObjectSequence>();

        currentSentenceIndex = rndSentence.getRandom();
        sentence.setCurrentChildIndex(currentSentenceIndex);


        correctImageIndex = Random.Range(0, images.Length);
        System.Collections.Generic.List<int> alreadyUsed = new System.Collections.Generic.List<int>();
        // Offset 0 is reserved for the correct picture. Wrong images draw offset 1 or 2, since
        // Random.Range excludes 3, and each offset is used once, matching three children per
        // sentence.
        alreadyUsed.Add(0);
        for (int i = 0; i < images.Length; i++)
        {
            if (!images[i].gameObject.activeSelf)
            {
                images[i].gameObject.SetActive(true);
            }

            if (i == correctImageIndex)
            {



                // For sentence 4 the correct image shows child 12, and the two wrong images show
                // children 13 and 14 in random order.
                images[i].setCurrentChildIndex(3 * currentSentenceIndex);
            }
            else
            {
                int v;
                do
                {
                    v = Random.Range(1, 3);
                }
                while (alreadyUsed.Contains(v));

                alreadyUsed.Add(v);
                images[i].setCurrentChildIndex(3 * currentSentenceIndex + v);

            }

            images[i].transform.DOMove(originalImagePositions[i], moveTime).SetEase(Ease.Linear);
        }


        // Clicks unlock only when the sentence finishes sliding in, so no answer can be given
        // before the round is shown.
        sentence.transform.DOMove(originalSentencePosition, moveTime).SetEase(Ease.Linear).OnComplete(delegate () { canClick = true; });
    }

    void ImageClicked(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.ON_DOWN && canClick && !alreadyClicked.Contains(target))
        {
            int targetIndex = System.Array.IndexOf(images, target);
            if (targetIndex == correctImageIndex)
            {
                canClick = false;
                Debug.Log("Good click!");
                _goodFXSoundclip.Play();
                RegisterAnswer(targetIndex, true);

                foreach (ObjectSequence img in images)
                {
                    if (img != target)
                    {
                        img.gameObject.SetActive(false);
                    }
                }

                // The effect is spawned and left alone; pacing comes from the voice clip's
                // completion instead.
                Instantiate(goodEffect, target.transform.position, Quaternion.identity);

                // The sentence is spoken after the right answer, and the next round waits for this
                // clip to finish.
                _soundClips[currentSentenceIndex].Play().SoundComplete += SoundComplete;
                return;
            }

            Debug.Log("Bad click!");
            _badFXSoundclip.Play();
            RegisterAnswer(targetIndex, false);
            // Wrong images are hidden and remembered, and the round stays open for more tries.
            target.gameObject.SetActive(false);
            alreadyClicked.Add(target);
        }
    }

    void SoundComplete(AudibleSound sound)
    {
        if (asked >= toAsk)
        {
            Debug.Log("END GAME GOOD!");
            die();
            return;
        }

        for (int i = 0; i < images.Length; i++)
        {
            // Images slide out without an ease. Only the sentence tween's completion triggers
            // DoAsk, and both tweens share moveTime, so they leave together.
            images[i].transform.DOMove(new Vector3(images[i].transform.position.x, -8f, images[i].transform.position.z), moveTime);
        }


        sentence.transform.DOMove(new Vector3(sentence.transform.position.x, 8f, sentence.transform.position.z), moveTime).SetEase(Ease.Linear).OnComplete(DoAsk);

    }
}
