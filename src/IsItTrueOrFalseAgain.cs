/*
 * Runs a true-or-false listening game. Each round shows one randomly drawn image and plays a voice
 * clip that either matches it or comes from a second draw, and the player answers with a good or a
 * bad button. Start registers the sounds and button handlers, then calls DoAsk, which picks the
 * indices, grows the image and schedules StartRound to play the clip and unlock input. A button
 * handler locks input, compares the two indices and records the answer. A correct answer waits for
 * the particle effect to call GoodEffectDone, and a wrong one calls CheckEnd after the image
 * shrinks; both raise asked and then either call die or loop back to DoAsk.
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

public class IsItTrueOrFalseAgain : StarsMainGameScript<bool>
{
    /// <summary>
    /// Starts at 0 and is only raised after an answer, so with toAsk 6 the game ends after six
    /// answered rounds (asked 0 to 5).
    /// </summary>
    [SerializeField]
    private int asked = 0;

    /// <summary>
    /// Number of answered rounds before die is called; it also marks where the last two rounds
    /// begin for the forced-bad rule in DoAsk.
    /// </summary>
    [SerializeField]
    public int toAsk = 6;

    public AudioClip[] _clips;
    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;

    public ParticleSystemCleaner goodEffect;
    public ObjectSequence image;

    public CorrectAnswers[] correctAnswers;

    public GameObject goodButton;
    public GameObject badButton;
    public GameObject relistenButton;

    /// <summary>
    /// Gate shared by all three button handlers: it is set only in StartRound and cleared at the
    /// first answer, so a round takes one answer and no input while the image grows or shrinks.
    /// </summary>
    private bool canClick;

    private Randomizer rndImage;

    /// <summary>
    /// Index of the clip that is played.
    /// </summary>
    private int currentQuestionIndex;

    /// <summary>
    /// Index of the image shown; the round counts as true exactly when this equals
    /// currentQuestionIndex.
    /// </summary>
    private int correctQuestionIndex;

    /// <summary>
    /// Count of rounds whose clip came from a second draw; it is never reset and feeds the rule
    /// that forces bad rounds near the end.
    /// </summary>
    private int numberOfBadImages;

    [System.Serializable]
    public struct CorrectAnswers
    {
        public bool trueOrFalse;
    }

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

        goodButton.AddComponent<MouseEventSystem>().MouseEvent += DoGoodButton;
        badButton.AddComponent<MouseEventSystem>().MouseEvent += DoBadButton;

        relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;

        rndImage = new Randomizer(image.children, true);

        // Shrinks the image at once so the first DoAsk can grow it from almost nothing.
        image.transform.DOScale(0.01f, 0.01f).SetEase(Ease.Linear);

        DoAsk();
    }

    private void DoAsk()
    {
        _sManager.StopAll();

        RegisterQuestion();

        correctQuestionIndex = rndImage.getRandom(false);

        // Half the time the clip is meant to match the image. In the last two rounds (asked 4 or 5
        // with toAsk 6), the matching case is turned into a bad one while fewer than two bad
        // rounds have happened. For example, a game with no bad round by asked 4 gets bad rounds
        // at asked 4 and 5.
        if (Random.Range(0.0f, 1.0f) < 0.5f)
        {
            if (asked >= toAsk - 2 && numberOfBadImages < 2)
            {
                MakeBadQuestion();
            }
            else
            {
                currentQuestionIndex = correctQuestionIndex;
            }
        }
        else
        {
            MakeBadQuestion();
        }


        image.setCurrentChildIndex(correctQuestionIndex);
        image.transform.DOScale(1, 0.5f).SetEase(Ease.Linear);
        // Waits just past the 0.5 second grow so the clip and input start once the image is full
        // size.
        Invoke("StartRound", 0.51f);
    }

    private void MakeBadQuestion()
    {
        // Second draw from the same randomizer. The handlers only compare indices, so if this draw
        // equals correctQuestionIndex the round is scored as true even though it was counted here.
        currentQuestionIndex = rndImage.getRandom(false);
        numberOfBadImages++;
    }

    private void StartRound()
    {
        _soundClips[currentQuestionIndex].Play();

        canClick = true;

    }

    private void DoRelisten(GameObject target, MouseEventType type)
    {
        // The IsPlaying check keeps repeated presses from stacking copies of the clip.
        if (type == MouseEventType.MOUSE_DOWN && canClick && !_sManager.IsPlaying(_soundClips[currentQuestionIndex]))
        {
            _soundClips[currentQuestionIndex].Play();
        }
    }


    private void DoGoodButton(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN && canClick)
        {
            // Cleared before scoring so a second press during the feedback animation is ignored.
            canClick = false;

            if (currentQuestionIndex == correctQuestionIndex)
            {
                Debug.Log("Good click!");
                _goodFXSoundclip.Play();

                // The first argument is the pressed button's value (true here, false in
                // DoBadButton); the second says whether it was right.
                RegisterAnswer(true, true);

                target.transform.DOScale(1.5f, 0.3f).SetEase(Ease.Linear);
                // The next round starts from GoodEffectDone once the particle system reports it is
                // done, not from here.
                Instantiate(goodEffect, target.transform.position, Quaternion.identity).ParticleSystemDone += GoodEffectDone;
            }
            else
            {
                Debug.Log("Bad click!");
                _badFXSoundclip.Play();

                RegisterAnswer(true, false);

                image.transform.DOScale(0.001f, 0.5f).SetEase(Ease.Linear);
                // The delay equals the 0.5 second shrink, so the next image is picked after the
                // old one is gone.
                Invoke("CheckEnd", 0.5f);
            }
        }
    }

    private void DoBadButton(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN && canClick)
        {
            canClick = false;
            // The bad button is right when the clip came from a different index than the shown
            // image.
            if (currentQuestionIndex != correctQuestionIndex)
            {
                Debug.Log("Good click!");
                _goodFXSoundclip.Play();

                RegisterAnswer(false, true);

                target.transform.DOScale(1.5f, 0.3f).SetEase(Ease.Linear);
                Instantiate(goodEffect, target.transform.position, Quaternion.identity).ParticleSystemDone += GoodEffectDone;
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

    private void CheckEnd()
    {
        // The round is counted here because the wrong-answer path never passes through
        // GoodEffectDone.
        asked++;
        if (asked >= toAsk)
        {
            canClick = false;
            Debug.Log("END GAME GOOD!");
            die();
        }
        else
        {
            DoAsk();
        }
    }

    private void GoodEffectDone(ParticleSystemEvent target)
    {
        asked++;
        if (asked >= toAsk)
        {
            Debug.Log("END GAME GOOD!");
            die();
            return;
        }

        // Undoes the 1.5 scale given to the pressed button; only that one differs from 1.
        if (goodButton.transform.localScale.x != 1)
        {
            goodButton.transform.DOScale(1, 0.5f).SetEase(Ease.Linear);
        }
        if (badButton.transform.localScale.x != 1)
        {
            badButton.transform.DOScale(1, 0.5f).SetEase(Ease.Linear);
        }

        // DoAsk is chained to the shrink, so each new round starts from a hidden image.
        image.transform.DOScale(0.001f, 0.5f).SetEase(Ease.Linear).OnComplete(DoAsk);
    }
}
