/*
 * Runs a true-or-false listening game in which each round shows one image and plays its clip, and
 * the player answers with the good or bad button. The answer is checked against that image's entry
 * in correctAnswers. Start registers the clips, hooks the three buttons and shrinks the image,
 * then DoAsk counts the question, picks an image and grows it, and StartRound plays the clip and
 * opens input after the tween. A right answer waits for its particle effect in GoodEffectDone, and
 * a wrong one shrinks the image and calls CheckEnd. Both paths end the game or call DoAsk again.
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

public class IsItTrueOrFalse : StarsMainGameScript<bool>
{
    public AudioClip[] _clips;
    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;

    public ParticleSystemCleaner goodEffect;

    public ObjectSequence image;
    /// <summary>
    /// Indexed by image child index, so correctAnswers[i].trueOrFalse is the expected answer for
    /// child i and the array must cover every child that can be drawn.
    /// </summary>
    public CorrectAnswers[] correctAnswers;
    public GameObject goodButton;
    public GameObject badButton;
    public GameObject relistenButton;

    public int toAsk = 6;

    [Serializable]
    public struct CorrectAnswers
    {
        /// <summary>
        /// True means the good button is the right answer for that image; false means the bad
        /// button is.
        /// </summary>
        public bool trueOrFalse;
    }

    bool canClick;
    Randomizer rndImage;

    /// <summary>
    /// Starts at 0 so the first DoAsk brings it to 1; with toAsk 6 the game ends once asked
    /// reaches 6, which is after the sixth question.
    /// </summary>
    [SerializeField] int asked = 0;

    int currentQuestionIndex;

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

        goodButton.AddComponent<MouseEventSystem>().MouseEvent += DoGoodButton;
        badButton.AddComponent<MouseEventSystem>().MouseEvent += DoBadButton;
        relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;

        rndImage = new Randomizer(image.children);

        // A 0.01 s tween to 0.01 hides the image at once; DoAsk grows it back.
        image.transform.DOScale(0.01f, 0.01f).SetEase(Ease.Linear);

        DoAsk();
    }

    void DoAsk()
    {
        _sManager.StopAll();

        asked++;
        RegisterQuestion();

        currentQuestionIndex = rndImage.getRandom(false);
        image.setCurrentChildIndex(currentQuestionIndex);
        image.transform.DOScale(1f, 0.5f).SetEase(Ease.Linear);

        // 0.51 s is just past the 0.5 s grow tween, so the clip and input start once the image is
        // at full size.
        Invoke("StartRound", 0.51f);
    }

    void StartRound()
    {
        _soundClips[currentQuestionIndex].Play();
        canClick = true;
    }

    void DoRelisten(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.OnPointerDown)
        {
            if (canClick && !_sManager.IsPlaying(_soundClips[currentQuestionIndex]))
            {
                _soundClips[currentQuestionIndex].Play();
            }
        }
    }

    void DoGoodButton(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.OnPointerDown)
        {
            if (canClick)
            {
                // Input closes on any answer, right or wrong, so each question takes exactly one
                // answer.
                canClick = false;
                if (correctAnswers[currentQuestionIndex].trueOrFalse)
                {
                    Debug.Log("Good click!");
                    _goodFXSoundclip.Play();
                    // The first argument is the value chosen; here the expected value is true, so
                    // both branches of this button record true.
                    RegisterAnswer(correctAnswers[currentQuestionIndex].trueOrFalse, true);
                    // Grows the pressed button to 1.5; GoodEffectDone returns it to 1.
                    target.transform.DOScale(1.5f, 0.3f).SetEase(Ease.Linear);
                    ParticleSystemCleaner particle =
                        Instantiate(goodEffect, target.transform.position, Quaternion.identity);
                    particle.ParticleSystemDone += GoodEffectDone;
                }
                else
                {
                    Debug.Log("Bad click!");
                    _badFXSoundclip.Play();
                    RegisterAnswer(true, false);
                    image.transform.DOScale(0.001f, 0.5f).SetEase(Ease.Linear);
                    // A wrong answer skips the effect: the image shrinks over 0.5 s and CheckEnd
                    // runs as that tween ends.
                    Invoke("CheckEnd", 0.5f);
                }
            }
        }
    }

    void DoBadButton(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.OnPointerDown)
        {
            if (canClick)
            {
                canClick = false;
                if (!correctAnswers[currentQuestionIndex].trueOrFalse)
                {
                    Debug.Log("Good click!");
                    _goodFXSoundclip.Play();
                    // The expected value is false here, which matches the false recorded on this
                    // button's wrong branch.
                    RegisterAnswer(correctAnswers[currentQuestionIndex].trueOrFalse, true);
                    target.transform.DOScale(1.5f, 0.3f).SetEase(Ease.Linear);
                    ParticleSystemCleaner particle =
                        Instantiate(goodEffect, target.transform.position, Quaternion.identity);
                    particle.ParticleSystemDone += GoodEffectDone;
                }
                else
                {
                    Debug.Log("Bad click!");
                    _badFXSoundclip.Play();
                    RegisterAnswer(false, false);
                    image.transform.DOScale(0.001f, 0.5f).SetEase(Ease.Linear);
                    Invoke("CheckEnd", 0.5f);
                }
            }
        }
    }
    
     /// <summary>
     /// End-of-round step after a wrong answer; asked was already raised in DoAsk, so it is not
     /// counted again here.
     /// </summary>
     private void CheckEnd()
    {
        if (asked >= toAsk)
        {
            canClick = false;
            Debug.Log("END GAME GOOD!");
            die(); //end the game
        }
        else
        {
            DoAsk();
        }
    }

    void GoodEffectDone(ParticleSystemEvent target)
    {
        // Same end check as CheckEnd, reached after a right answer's effect finishes.
        if (asked >= toAsk)
        {
            Debug.Log("END GAME GOOD!");
            die(); //end the game
        }
        else
        {
            // Only the button grown to 1.5 differs from 1, so only that one tweens back.
            if (goodButton.transform.localScale.x != 1)
            {
                goodButton.transform.DOScale(1, 0.5f).SetEase(Ease.Linear);
            }

            if (badButton.transform.localScale.x != 1)
            {
                badButton.transform.DOScale(1, 0.5f).SetEase(Ease.Linear);
            }

            // The next question starts only after the image has shrunk; DoAsk then grows it again
            // with a new child.
            image.transform.DOScale(0.001f, 0.5f).SetEase(Ease.Linear).OnComplete(DoAsk);
        }
    }
}
