/*
 * Runs a round-based listening quiz: each round picks a sentence, slides the image sequences up
 * from below, plays that sentence's voice clip, and waits for the player to press the matching
 * image. Start registers the sounds, hooks mouse events, parks the images off screen and calls
 * DoAsk. DoAsk arms CanClick once the slide-in ends, and ImageClicked scores each press. A correct
 * press spawns an effect whose completion calls GoodEffectDone, which either ends the game or
 * slides the images away and calls DoAsk again. The canClick flag gates both image presses and the
 * relisten button.
 */
using EduUtils.Visual;
using UnityEngine;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.GameUtil;


public class ChooseTheRightImageAgain : StarsMainGameScript<int>
{
    /// <summary>
    /// Voice clips indexed by sentence: CanClick and DoRelisten play
    /// _soundClips[currentSentenceIndex], so the order here must match the image sequences'
    /// children.
    /// </summary>
    public AudioClip[] _clips;
    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;

    public float moveTime = 0.6f;



    private SoundManager _sManager;
    private System.Collections.Generic.List<SoundClip> _soundClips;
    private SoundClip _goodFXSoundclip;
    private SoundClip _badFXSoundclip;

    public ParticleSystemCleaner goodEffect;
    public ObjectSequence[] images;

    /// <summary>
    /// Rounds per game. asked goes up at the start of each DoAsk, so with toAsk 6 the correct
    /// answer in the sixth round ends the game.
    /// </summary>
    public int toAsk = 6;
    [SerializeField]
    private int asked = 0;

    public GameObject relistenButton;

    bool canClick = false;

    Randomizer rndSentence;

    int currentSentenceIndex;
    int correctImageIndex;

    /// <summary>
    /// Images pressed wrongly in the current round; they stay hidden and are ignored until DoAsk
    /// starts a new list.
    /// </summary>
    System.Collections.Generic.List<ObjectSequence> alreadyClicked;

    Vector3[] originalImagePositions;

    void Start()
    {
        SoundManager.reset();
        _sManager = SoundManager.getInstance();
        _soundClips = _sManager.addSounds(_clips, "VOICE");
        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");


        // Each image's resting position is stored before it is parked at y = -9, so DoAsk can
        // tween it back.
        originalImagePositions = new Vector3[images.Length];
        for (int i = 0; i < images.Length; i++)
        {
            images[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += ImageClicked;
            originalImagePositions[i] = images[i].transform.position;
            images[i].transform.position = new Vector3(images[i].transform.position.x, -9f, images[i].transform.position.z);
        }

        relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;

        rndSentence = new Randomizer(0, 6, true);
        DoAsk();
    }

    void DoAsk()
    {
        asked++;

        RegisterQuestion();

        alreadyClicked = new System.Collections.Generic.List<ObjectSequence>();

        currentSentenceIndex = rndSentence.getRandom();

        // Unity's integer Random.Range excludes the upper bound, so this yields 0 or 1.
        correctImageIndex = Random.Range(0, 2);
        for (int i = 0; i < images.Length; i++)
        {
            if (!images[i].gameObject.activeSelf)
            {
                images[i].gameObject.SetActive(true);
            }

            if (i == correctImageIndex)
            {
                // Each image sequence holds two children per sentence: the correct picture at 2*s
                // and the wrong one at 2*s+1. For sentence 3 the correct image shows child 6 and
                // the others show child 7.
                images[i].setCurrentChildIndex(2 * currentSentenceIndex);
            }
            else
            {
                images[i].setCurrentChildIndex(2 * currentSentenceIndex + 1);
            }

            images[i].transform.DOMove(originalImagePositions[i], moveTime).SetEase(Ease.Linear);
        }

        // Clicks stay locked until the slide-in has finished; the extra 0.01 s lets the tweens
        // complete before the voice plays.
        Invoke("CanClick", moveTime + 0.01f);
    }

    void CanClick()
    {
        _soundClips[currentSentenceIndex].Play();
        canClick = true;
    }

    void ImageClicked(ObjectSequence target, MouseEventType type)
    {
        // Presses are ignored while the round is locked, and on any image already rejected this
        // round.
        if (type == MouseEventType.ON_DOWN && canClick && !alreadyClicked.Contains(target))
        {
            int targetIndex = System.Array.IndexOf(images, target);
            if (targetIndex == correctImageIndex)
            {
                // Locking here stops further presses and relistens while the effect plays.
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

                // The next round is driven by the effect's completion event rather than by a
                // timer.
                Instantiate(goodEffect, target.transform.position, Quaternion.identity).ParticleSystemDone += GoodEffectDone;
                return;
            }

            Debug.Log("Bad click!");
            _badFXSoundclip.Play();
            RegisterAnswer(targetIndex, false);
            // A wrong image is hidden, but canClick stays true, so the player keeps trying among
            // the rest.
            target.gameObject.SetActive(false);
            alreadyClicked.Add(target);
        }
    }

    void GoodEffectDone(ParticleSystemEvent target)
    {
        if (asked >= toAsk)
        {
            Debug.Log("END GAME GOOD!");
            die();
            return;
        }
        for (int i = 0; i < images.Length; i++)
        {
            // Images hidden this round still move down; DoAsk reactivates them before tweening
            // them back.
            images[i].transform.DOMove(new Vector3(images[i].transform.position.x, -9f, images[i].transform.position.z), moveTime);
        }
        Invoke("DoAsk", moveTime + 0.01f);
    }

    void DoRelisten(GameObject target, MouseEventType type)
    {
        // The voice is replayed only during an open round and only if it is not already playing,
        // so repeated presses never stack copies.
        if ((type == MouseEventType.ON_DOWN) && canClick && !_sManager.IsPlaying(_soundClips[currentSentenceIndex]))
        {
            _soundClips[currentSentenceIndex].Play();
        }

    }
}
