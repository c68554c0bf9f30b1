/*
 * Runs a round-based fill-in quiz. A sentence sequence slides down from above while answer buttons
 * slide up from below; one button shows the missing word and the others show a wrong one. Each
 * button is an ObjectSequence that is moved and hidden through its matching buttonParents entry,
 * so the two arrays are paired by index. A correct press locks the round, switches the sentence's
 * current child to its own child 1 and plays the voice clip. The clip's completion then ends the
 * game at toAsk, or slides everything out and calls DoAsk again.
 */
using EduUtils.Visual;
using UnityEngine;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.GameUtil;


public class ReadAndChooseMissingWord : StarsMainGameScript<int>
{
    public AudioClip[] _clips;
    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;

    public float moveTime = 0.7f;



    private SoundManager _sManager;
    private System.Collections.Generic.List<SoundClip> _soundClips;
    private SoundClip _goodFXSoundclip;
    private SoundClip _badFXSoundclip;

    public ParticleSystemCleaner goodEffect;
    public ObjectSequence sentence;
    public ObjectSequence[] buttons;
    /// <summary>
    /// Containers moved and hidden in place of the buttons. buttonParents[i] belongs to buttons[i],
    /// and this array must be at least as long as buttons.
    /// </summary>
    public GameObject[] buttonParents;

    public int toAsk = 6;
    [SerializeField]
    private int asked = 0;

    bool canClick = false;

    Randomizer rndSentence;


    int currentSentenceIndex;
    int correctImageIndex;

    System.Collections.Generic.List<ObjectSequence> alreadyClicked;

    Vector3[] originalButtonPositions;
    Vector3 originalSentencePosition;

    void Start()
    {
        SoundManager.reset();
        _sManager = SoundManager.getInstance();
        _soundClips = _sManager.addSounds(_clips, "VOICE");
        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");

        originalButtonPositions = new Vector3[buttonParents.Length];
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += ButtonClicked;
            // Positions are taken from the parents, since the parents are what DoAsk and
            // SoundComplete tween.
            originalButtonPositions[i] = buttonParents[i].transform.position;
            buttonParents[i].transform.position = new Vector3(buttonParents[i].transform.position.x, -8f, buttonParents[i].transform.position.z);
        }
        originalSentencePosition = sentence.transform.position;
        sentence.transform.position = new Vector3(sentence.transform.position.x, 8f, sentence.transform.position.z);


        rndSentence = new Randomizer(sentence.children, true);
        DoAsk();
    }

    void DoAsk()
    {
        // Counted at round start, so the correct answer in round toAsk ends the game.
        asked++;
        RegisterQuestion();

        alreadyClicked = new System.Collections.Generic.List<ObjectSequence>();

        currentSentenceIndex = rndSentence.getRandom();
        sentence.setCurrentChildIndex(currentSentenceIndex);


        correctImageIndex = Random.Range(0, buttons.Length);

        for (int i = 0; i < buttons.Length; i++)
        {
            if (!buttonParents[i].activeSelf)
            {
                buttonParents[i].SetActive(true);
            }

            if (i == correctImageIndex)
            {
                // Buttons hold two children per sentence: 2*s for the right word and 2*s+1 for the
                // wrong one. Sentence 5 gives child 10 on the correct button and child 11 on the
                // rest.
                buttons[i].setCurrentChildIndex(2 * currentSentenceIndex);
            }
            else
            {
                buttons[i].setCurrentChildIndex(2 * currentSentenceIndex + 1);


            }

            buttonParents[i].transform.DOMove(originalButtonPositions[i], moveTime).SetEase(Ease.Linear);
        }


        // Clicks unlock only once the sentence has finished sliding in.
        sentence.transform.DOMove(originalSentencePosition, moveTime).SetEase(Ease.Linear).OnComplete(delegate () { canClick = true; });
    }

    void ButtonClicked(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.ON_DOWN && canClick && !alreadyClicked.Contains(target))
        {
            // The index in buttons also selects the matching parent to hide.
            int targetIndex = System.Array.IndexOf(buttons, target);
            if (targetIndex == correctImageIndex)
            {
                canClick = false;
                Debug.Log("Good click!");
                _goodFXSoundclip.Play();
                RegisterAnswer(targetIndex, true);

                for (int i = 0; i < buttonParents.Length; i++)
                {
                    if (i != targetIndex)
                    {
                        buttonParents[i].SetActive(false);

                    }
                }

                Instantiate(goodEffect, target.transform.position, Quaternion.identity);
                // The shown sentence child is itself an ObjectSequence; on a correct answer it is
                // moved to its child 1.
                sentence.CurrentChild.GetComponent<ObjectSequence>().setCurrentChildIndex(1);
                _soundClips[currentSentenceIndex].Play().SoundComplete += SoundComplete;
                return;
            }

            Debug.Log("Bad click!");
            _badFXSoundclip.Play();
            RegisterAnswer(targetIndex, false);
            // Only the parent is hidden, and DoAsk reactivates it next round.
            buttonParents[targetIndex].SetActive(false);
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

        for (int i = 0; i < buttonParents.Length; i++)
        {
            // The parents slide out, and DoAsk follows the completion of the sentence tween.
            buttonParents[i].transform.DOMove(new Vector3(buttonParents[i].transform.position.x, -8f, buttonParents[i].transform.position.z), moveTime);
        }


        sentence.transform.DOMove(new Vector3(sentence.transform.position.x, 8f, sentence.transform.position.z), moveTime).SetEase(Ease.Linear).OnComplete(DoAsk);

    }
}
