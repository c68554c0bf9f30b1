/*
 * Runs a true-or-false quiz. Each question grows a randomly chosen image into view, plays its
 * voice clip and waits for a press on the true or false button, with a relisten button to replay
 * the clip. Each question takes a single answer, checked against correctAnswers at the image's
 * child index. A right answer scales the pressed button up and waits for the particle effect to
 * end, while a wrong one shrinks the image and moves on after half a second.
 */
using System.Collections.Generic;
using UnityEngine;
using EduUtils.Interface;
using EduUtils.Visual;
using EduUtils.GameUtil;
using EduUtils.Events;
using EduUtils.Sound;
using DG.Tweening;

public class TrueOrFalseYetAgain : StarsMainGameScript<bool> {
    public AudioClip[] _clips;
    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;
    public ParticleSystemCleaner goodEffect;
    public ObjectSequence image;
    /// <summary>
    /// Looked up by the image's child index, so it needs one entry per image child, in the same
    /// order as _clips.
    /// </summary>
    public CorrectAnswers[] correctAnswers;
    public GameObject goodButton;
    public GameObject badButton;
    public GameObject relistenButton;
    public int toAsk = 6;
    //------------------------------------------------
    [SerializeField]
	private int asked = 0;
    private bool canClick;
    private Randomizer rndImage;
    
    private int currentQuestionIndex;
    private SoundManager _sManager;
    private List<SoundClip> _soundClips;
    private SoundClip _goodFXSoundclip;
    private SoundClip _badFXSoundclip;

    
    // Use this for initialization
    void Start () {
        SoundManager.reset();
        _sManager = SoundManager.getInstance();

        _soundClips = _sManager.addSounds(this._clips, "VOICE");
        _goodFXSoundclip = _sManager.addSound(this._goodFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(this._badFXClip, "SFX");

        
		goodButton.AddComponent<MouseEventSystem>().MouseEvent += DoGoodButton;
        badButton.AddComponent<MouseEventSystem>().MouseEvent += DoBadButton;
        relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;

        rndImage = new Randomizer(image.children, true);

        // The image starts nearly invisible so that the first DoAsk can grow it in.
        image.transform.DOScale(0.01f, 0.01f).SetEase(Ease.Linear);

        DoAsk();
	}
    private void DoAsk() {
        // Cuts off any clip still playing from the last question before the new one starts.
        _sManager.StopAll();
        asked++;
        RegisterQuestion();

        currentQuestionIndex = rndImage.getRandom(false);
        image.setCurrentChildIndex(currentQuestionIndex);

        image.transform.DOScale(1f, 0.5f).SetEase(Ease.Linear);
        // The 0.51 s delay lets the 0.5 s grow finish before the clip plays and answers open.
        Invoke("StartRound", 0.51f);
    }
    private void StartRound()
    {
        _soundClips[currentQuestionIndex].Play();
        canClick = true;
    }
    private void DoRelisten(GameObject target, MouseEventType type)
    {
        // Replays only while answers are open and the clip is silent, so repeated presses cannot
        // stack playback.
        if (type == MouseEventType.MouseUpAsButton && canClick && !_sManager.IsPlaying(_soundClips[currentQuestionIndex]))
        {
            _soundClips[currentQuestionIndex].Play();
        }
    }
    private void DoGoodButton(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MouseUpAsButton && canClick)
        {
            // Closing answers first means only one press per question is registered.
            canClick = false;

            if (correctAnswers[currentQuestionIndex].isItTrue == true)
            {
                Debug.Log("Good click!");
                _goodFXSoundclip.Play();
                // The recorded value is the button pressed, here also the statement's truth. The
                // second argument says whether the pick matched.
                RegisterAnswer(correctAnswers[currentQuestionIndex].isItTrue, true);
                target.transform.DOScale(1.3f, 0.3f).SetEase(Ease.Linear);
                Instantiate(goodEffect, target.transform.position, Quaternion.identity).ParticleSystemDone += GoodEffectDone;
            }
            else
            {
                Debug.Log("Bad click!");
                _badFXSoundclip.Play();
                RegisterAnswer(true, false);
                image.transform.DOScale(0.001f, 0.5f).SetEase(Ease.Linear);
                // The delay matches the 0.5 s shrink, so the next image grows from a hidden state.
                Invoke("CheckEnd", 0.5f);
            }
        }
    }
    private void DoBadButton(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MouseUpAsButton && canClick)
        {
            canClick = false;
            if (correctAnswers[currentQuestionIndex].isItTrue == false )
            {
                Debug.Log("Good click!");
                _goodFXSoundclip.Play();
                RegisterAnswer(correctAnswers[currentQuestionIndex].isItTrue, true);
                target.transform.DOScale(1.3f, 0.3f).SetEase(Ease.Linear);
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
        if (asked >= toAsk)
        {
            Debug.Log("END GAME GOOD!");
            die();
        }
        else
        {
            // Returns a button scaled to 1.3 by a right answer to normal size. On the last
            // question die runs instead and the scale is left as it is.
            if (goodButton.transform.localScale.x != 1f)
            {
                goodButton.transform.DOScale(1f, 0.5f).SetEase(Ease.Linear);
            }
            if (badButton.transform.localScale.x != 1f)
            {
                badButton.transform.DOScale(1f, 0.5f).SetEase(Ease.Linear);
            }
            // DoAsk runs only after the shrink completes.
            image.transform.DOScale(0.001f, 0.5f).SetEase(Ease.Linear).OnComplete(() => { DoAsk(); });
        }

    }
    /// <summary>
    /// Serializable so the correctAnswers array can be filled in the Unity inspector.
    /// </summary>
    [System.Serializable]
    public struct CorrectAnswers {
        public bool isItTrue;
    }
}
