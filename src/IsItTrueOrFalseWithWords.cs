/*
 * Runs a true-or-false game in which one randomly drawn index chooses both the image shown and the
 * clip played. The right answer for that index is read from the correctAnswers table set in the
 * inspector. Start registers sounds and button handlers and calls DoAsk, which counts the round,
 * shows the image and schedules StartRound to play the clip and unlock input. Each answer locks
 * input and records the button's value. A correct answer waits for the particle effect to reach
 * GoodEffectDone, a wrong one reaches CheckEnd after the shrink, and both either call die or
 * return to DoAsk.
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

public class IsItTrueOrFalseWithWords : StarsMainGameScript<bool>
{
    /// <summary>
    /// Raised at the top of every DoAsk, so the first round makes it 1; with toAsk 6 the game ends
    /// after the round where asked reaches 6, six rounds in all.
    /// </summary>
    [SerializeField]
    private int asked = 0;

    [SerializeField]
    public int toAsk = 6;

    public AudioClip[] _clips;
    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;

    public ParticleSystemCleaner goodEffect;
    public ObjectSequence image;

    /// <summary>
    /// Indexed by the same value as the image children and _clips, so it needs an entry for every
    /// child the randomizer can return.
    /// </summary>
    public CorrectAnswers[] correctAnswers;

    public GameObject goodButton;
    public GameObject badButton;
    public GameObject relistenButton;

    /// <summary>
    /// Set in StartRound and cleared on the first answer, so each round takes one answer and none
    /// during the grow or shrink animations.
    /// </summary>
    private bool canClick;

    private Randomizer rndImage;

    private int currentQuestionIndex;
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

        // Shrinks the image at once so the first round grows it from nearly zero.
        image.transform.DOScale(0.01f, 0.01f).SetEase(Ease.Linear);

        DoAsk();
    }

    private void DoAsk()
    {
        _sManager.StopAll();
        // Counting here, before any answer, is why CheckEnd and GoodEffectDone test asked without
        // raising it.
        asked++;
        RegisterQuestion();

        currentQuestionIndex = rndImage.getRandom(false);

        image.setCurrentChildIndex(currentQuestionIndex);
        image.transform.DOScale(1, 0.5f).SetEase(Ease.Linear);
        // Starts the clip and input just after the 0.5 second grow.
        Invoke("StartRound", 0.51f);
    }

    private void StartRound()
    {
        _soundClips[currentQuestionIndex].Play();

        canClick = true;

    }

    private void DoRelisten(GameObject target, MouseEventType type)
    {
        // Replays only while answers are open and the clip is silent, so presses don't stack
        // copies.
        if (type == MouseEventType.MOUSE_DOWN && canClick && !_sManager.IsPlaying(_soundClips[currentQuestionIndex]))
        {
            _soundClips[currentQuestionIndex].Play();
        }
    }


    private void DoGoodButton(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN && canClick)
        {
            canClick = false;

            // The good button is right when the table marks this index true.
            if (correctAnswers[currentQuestionIndex].trueOrFalse)
            {
                Debug.Log("Good click!");
                _goodFXSoundclip.Play();

                // The table value is true in this branch, so the first argument is always the
                // pressed button's value. Good pressed on a true entry records (true, true); on a
                // false entry it records (true, false).
                RegisterAnswer(correctAnswers[currentQuestionIndex].trueOrFalse, true);

                target.transform.DOScale(1.5f, 0.3f).SetEase(Ease.Linear);
                Instantiate(goodEffect, target.transform.position, Quaternion.identity).ParticleSystemDone += GoodEffectDone;
            }
            else
            {
                Debug.Log("Bad click!");
                _badFXSoundclip.Play();

                RegisterAnswer(true, false);

                image.transform.DOScale(0.001f, 0.5f).SetEase(Ease.Linear);
                // Waits out the 0.5 second shrink before the end check or the next round.
                Invoke("CheckEnd", 0.5f);
            }
        }
    }

    private void DoBadButton(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN && canClick)
        {
            canClick = false;
            if(!correctAnswers[currentQuestionIndex].trueOrFalse)
            {
                Debug.Log("Good click!");
                _goodFXSoundclip.Play();

                // The table value is false in this branch, so this records (false, true).
                RegisterAnswer(correctAnswers[currentQuestionIndex].trueOrFalse, true);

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
        if(asked >= toAsk)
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
        if (asked >= toAsk)
        {
            Debug.Log("END GAME GOOD!");
            die();
            return;
        }

        // Returns the pressed button from its 1.5 scale before the next round.
        if (goodButton.transform.localScale.x != 1)
        {
            goodButton.transform.DOScale(1, 0.5f).SetEase(Ease.Linear);
        }
        if (badButton.transform.localScale.x != 1)
        {
            badButton.transform.DOScale(1, 0.5f).SetEase(Ease.Linear);
        }

        // DoAsk is chained to the shrink, so a new index is drawn only after the image is hidden.
        image.transform.DOScale(0.001f, 0.5f).SetEase(Ease.Linear).OnComplete(DoAsk);
    }
}
