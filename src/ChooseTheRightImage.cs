/*
 * Runs a listening game in which each round plays one spoken sentence and the player picks the
 * matching image, repeating until toAsk rounds have been asked. Start registers the clips, moves
 * every image down to y -9, saves its layout position and hooks its clicks. DoAsk then fills the
 * images and slides them back, and CanClick plays the sentence and opens input once the slide
 * ends. ImageClicked hides wrong picks until the right one is pressed. The right pick's particle
 * effect calls GoodEffectDone, which slides the images away and either asks again or ends the
 * game.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;

public class ChooseTheRightImage : StarsMainGameScript<int>
{
    /// <summary>
    /// Voice clips registered into _soundClips; currentSentenceIndex selects which one plays.
    /// </summary>
    public AudioClip[] _clips;
    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;

    public ParticleSystemCleaner goodEffect;

    public ObjectSequence[] images;
    public GameObject relistenButton;
    public float moveTime = 0.7f;

    public int toAsk = 6;
    /// <summary>
    /// Raised at the start of each DoAsk, so with toAsk 6 the game ends after the sixth round's
    /// correct click.
    /// </summary>
    [SerializeField]int asked;

    /// <summary>
    /// True only from the sentence starting until a correct click; both click handlers ignore
    /// presses while it is false.
    /// </summary>
    bool canClick;
    Randomizer rndSentence;

    int currentSentenceIndex;
    int correctImageIndex;

    /// <summary>
    /// Wrong images pressed this round, rebuilt in every DoAsk so a repeated press on the same
    /// image is not recorded again.
    /// </summary>
    List<ObjectSequence> alreadyClicked;

    /// <summary>
    /// Layout positions captured in Start before the images are moved away; DoAsk tweens the images
    /// back to these.
    /// </summary>
    Vector3[] originalImagePositions;

    #region Sound
    private SoundManager _sManager;
    private List<SoundClip> _soundClips;

    private SoundClip _goodFXSoundclip;
    private SoundClip _badFXSoundclip;

    #endregion

    // Use this for initialization
    void Start()
    {
        SoundManager.reset();
        _sManager = SoundManager.getInstance();

        _soundClips         = _sManager.addSounds(_clips, "VOICE");
        _goodFXSoundclip    = _sManager.addSound(_goodFXClip, "SFX");
        _badFXSoundclip     = _sManager.addSound(_badFXClip, "SFX");

        originalImagePositions = new Vector3[images.Length];

        for (int i = 0; i < images.Length; i++)
        {
            images[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += ImageClicked;
            originalImagePositions[i] = images[i].transform.position;
            // Only y changes, so each image keeps its x and z and later slides vertically into
            // place.
            images[i].transform.position = new Vector3(images[i].transform.position.x, -9, images[i].transform.position.z); 
         }

        relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;

        rndSentence = new Randomizer(0, 8);
        DoAsk();
    }

    void DoAsk()
    {
        // Counted here, before the round is played, which is what GoodEffectDone compares against
        // toAsk.
        asked++;
        RegisterQuestion();

        alreadyClicked = new List<ObjectSequence>();
        currentSentenceIndex = rndSentence.getRandom(false);
        // Range with int arguments excludes the upper bound, so the correct slot is 0, 1 or 2.
        correctImageIndex = UnityEngine.Random.Range(0, 3);

        int random;
        // Offsets taken this round; 0 belongs to the correct picture and distractors only draw 1
        // or 2.
        List<int> randoms = new List<int>();
        randoms.Add(0);

        for (int i = 0; i < images.Length; i++)
        {
            // Images hidden during the previous round are shown again here.
            if (!images[i].gameObject.activeSelf)
            {
                images[i].gameObject.SetActive(true);
            }

            if (i == correctImageIndex)
            {
                // Each sentence owns three consecutive children with offset 0 as the matching
                // picture, so sentence 4 puts child 12 on the correct slot.
                images[i].setCurrentChildIndex(3 * currentSentenceIndex);
            }
            else
            {
                // Redraws until an unused offset comes up, so the other images show different
                // wrong pictures, such as 13 and 14 for sentence 4.
                do
                {
                    random = UnityEngine.Random.Range(1, 3);
                } while (randoms.Contains(random));
                
                randoms.Add(random);

                images[i].setCurrentChildIndex((3 * currentSentenceIndex) + random);
            }
            images[i].transform.DOMove(originalImagePositions[i], moveTime).SetEase(Ease.Linear);
        }
        // Input opens just after the slide finishes, so the sentence does not play and clicks are
        // not taken while the images are still moving.
        Invoke("CanClick", moveTime + 0.01f);
    }

    private void CanClick()
    {
        _soundClips[currentSentenceIndex].Play();
        canClick = true;
    }

    /// <summary>
    /// The pressed image's position in images is compared with correctImageIndex, so the array
    /// order must match the slots used in DoAsk.
    /// </summary>
    void ImageClicked(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.OnPointerDown)
        {
            if (canClick)
            {
                if (!alreadyClicked.Contains(target))
                {
                    int targetIndex = Array.IndexOf(images, target);
                    if (targetIndex == correctImageIndex)
                    {
                        // Input closes first so no further press is counted while the effect
                        // plays; GoodEffectDone moves the game on.
                        canClick = false;
                        Debug.Log("Good click!");
                        _goodFXSoundclip.Play();
                        RegisterAnswer(targetIndex, true);

                        foreach (var image in images)
                        {
                            if (image != target)
                            {
                                image.gameObject.SetActive(false);
                            }
                        }

                        ParticleSystemCleaner particle =
                            Instantiate(goodEffect, target.transform.position, Quaternion.identity);
                        particle.ParticleSystemDone += GoodEffectDone;
                    }
                    else
                    {
                        Debug.Log("Bad click!");
                        _badFXSoundclip.Play();
                        RegisterAnswer(targetIndex, false);
                        // A wrong image is hidden and recorded, but input stays open so the player
                        // keeps guessing among the rest.
                        target.gameObject.SetActive(false);
                        alreadyClicked.Add(target);
                    }
                }
            }
        }
    }

    void GoodEffectDone(ParticleSystemEvent target)
    {
        if (asked >= toAsk)
        {
            Debug.Log("END GAME GOOD!");
            die();//end the game
        }
        else
        {
            for (int i = 0; i < images.Length; i++)
            {
                // Images slide back to y -9, the parked height used in Start, before DoAsk sets
                // new children.
                images[i].transform.DOMove(new Vector3(images[i].transform.position.x, -9, images[i].transform.position.z)
                                          ,moveTime);
            }

            Invoke("DoAsk", moveTime + 0.01f);
        }
    }

    void DoRelisten(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.OnPointerDown)
        {
            // A replay is refused while input is closed or while the sentence is still playing, so
            // the clip never overlaps itself.
            if (canClick && !_sManager.IsPlaying(_soundClips[currentSentenceIndex]))
            {
                _soundClips[currentSentenceIndex].Play();
            }
        }
    }
}
