/*
 * Runs a round-based word quiz in which the image sequences share the sentence's child indexing:
 * one image shows the sentence's own index and the rest show other indices. Start parks the
 * sentence at y = 10 and the images at y = -8, builds two randomizers over the sentence's children
 * and calls DoAsk. A correct press plays the sentence's voice clip, and SoundComplet counts the
 * round. It then ends the game at toAsk, or slides everything out and reruns DoAsk when the
 * sentence's tween completes.
 */
using EduUtils.Visual;
using UnityEngine;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.GameUtil;


public class ChooseTheRightWordAgain : StarsMainGameScript<int>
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

    bool canClick = false;

    Randomizer rndSentence;
    /// <summary>
    /// Separate randomizer for the distractors, so drawing wrong words takes no draws from
    /// rndSentence.
    /// </summary>
    Randomizer rndBadSentence;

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
        sentence.transform.position = new Vector3(sentence.transform.position.x, 10f, sentence.transform.position.z);


        rndSentence = new Randomizer(sentence.children, true);
        rndBadSentence = new Randomizer(sentence.children, true);
        DoAsk();
    }

    void DoAsk()
    {
        // asked is counted in SoundComplet, once a round has been answered, rather than here.
        RegisterQuestion();

        alreadyClicked = new System.Collections.Generic.List<ObjectSequence>();

        currentSentenceIndex = rndSentence.getRandom();
        sentence.setCurrentChildIndex(currentSentenceIndex);


        correctImageIndex = Random.Range(0, images.Length);
        System.Collections.Generic.List<int> alreadyUsed = new System.Collections.Generic.List<int>();
        // Seeding with the correct index keeps the distractors from repeating the right word. Each
        // chosen distractor is added as well, so the wrong images also differ from one another.
        alreadyUsed.Add(currentSentenceIndex);
        for (int i = 0; i < images.Length; i++)
        {
            if (!images[i].gameObject.activeSelf)
            {
                images[i].gameObject.SetActive(true);
            }

            if (i == correctImageIndex)
            {



                // Image children line up one-to-one with sentence children here, so the correct
                // image uses the sentence index directly.
                images[i].setCurrentChildIndex(currentSentenceIndex);
            }
            else
            {
                int v;
                do
                {
                    // Draws repeat until an unused index appears. For sentence 2 with three
                    // images, the distractors might be 5 and 0, but never 2 and never each other.
                    v = rndBadSentence.getRandom();
                }
                while (alreadyUsed.Contains(v));

                alreadyUsed.Add(v);
                images[i].setCurrentChildIndex(v);

            }

            images[i].transform.DOMove(originalImagePositions[i], moveTime).SetEase(Ease.Linear);
        }


        // Clicks unlock only after the sentence has finished sliding in.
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

                for (int i = 0; i < images.Length; i++)
                {
                    if (i != targetIndex)
                    {
                        images[i].gameObject.SetActive(false);

                    }
                }

                Instantiate(goodEffect, target.transform.position, Quaternion.identity);

                // The next round waits for this voice clip to finish playing.
                _soundClips[currentSentenceIndex].Play().SoundComplete += SoundComplet;
                return;
            }

            Debug.Log("Bad click!");
            _badFXSoundclip.Play();
            RegisterAnswer(targetIndex, false);
            images[targetIndex].gameObject.SetActive(false);
            alreadyClicked.Add(target);
        }
    }

    void SoundComplet(AudibleSound sound)
    {
        // The count is taken after a correct answer, so with toAsk 6 the sixth correct answer ends
        // the game.
        asked++;
        if (asked >= toAsk)
        {
            Debug.Log("END GAME GOOD!");
            die();
            return;
        }

        for (int i = 0; i < images.Length; i++)
        {
            images[i].transform.DOMove(new Vector3(images[i].transform.position.x, -8f, images[i].transform.position.z), moveTime);
        }


        // DoAsk runs from the sentence tween's completion, which takes the same moveTime as the
        // image tweens.
        sentence.transform.DOMove(new Vector3(sentence.transform.position.x, 10f, sentence.transform.position.z), moveTime).SetEase(Ease.Linear).OnComplete(DoAsk);

    }
}
