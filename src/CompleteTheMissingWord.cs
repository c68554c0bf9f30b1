/*
 * Runs a fill-in-the-gap quiz in rounds. A sentence slides down from above and a row of button
 * groups slides up from below. One button shows the sentence's own child index, and the others
 * show indices allowed by a fixed exclusion check. A wrong click hides that button's parent. The
 * correct click hides the other parents, spawns an effect, switches the sentence's inner sequence
 * and plays the matching voice clip, and when the clip ends the pieces slide off and the next
 * round begins.
 */
using System.Collections.Generic;
using UnityEngine;
using EduUtils.Interface;
using EduUtils.Visual;
using EduUtils.GameUtil;
using EduUtils.Events;
using EduUtils.Sound;
using DG.Tweening;

public class CompleteTheMissingWord : StarsMainGameScript<int> {
    public AudioClip[] _clips;
    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;
    public float moveTime = 0.6f;
    public int toAsk = 6;

    public ParticleSystemCleaner goodEffect;
    public ObjectSequence sentence;
    /// <summary>
    /// buttons and buttonParents are parallel arrays. Buttons carry the click handler and the shown
    /// child, while parents are what moves and gets hidden. Both must have the same length, since
    /// positions are sized by one array and filled by looping over the other.
    /// </summary>
    public ObjectSequence[] buttons;
    public GameObject[] buttonParents;
    //------------------------------------------------
    [SerializeField]
	private int asked = 0;
    private bool canClick;
    private Randomizer rndSentence;
    private Randomizer rndBadSentence;
	private int currentSentenceIndex;
    private int correctImageIndex;
    private List<ObjectSequence> alreadyClicked;
    private Vector3[] originalButtonPositions;
    private Vector3 originalSentencePosition;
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

        originalButtonPositions = new Vector3[buttonParents.Length];
        for (int i=0;i<buttons.Length;i++) {
            buttons[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += ButtonClicked;
            originalButtonPositions[i] = buttonParents[i].transform.position;
            buttonParents[i].transform.position = new Vector3(buttonParents[i].transform.position.x, -8f, buttonParents[i].transform.position.z);
        }
        originalSentencePosition = sentence.transform.position;
        // The sentence is parked at y = 8, above the position in the scene saved just before.
        sentence.transform.position = new Vector3(sentence.transform.position.x, 8f, sentence.transform.position.z);

        rndSentence = new Randomizer(sentence.children, true);
        rndBadSentence = new Randomizer(sentence.children, true);

        DoAsk();
	}
    private void DoAsk() {
        asked++;
        RegisterQuestion();

        alreadyClicked = new List<ObjectSequence>();
        currentSentenceIndex = rndSentence.getRandom(false);
        sentence.setCurrentChildIndex(currentSentenceIndex);

        correctImageIndex = Random.Range(0, buttons.Length);
        int rand;
        for (int i=0;i<buttons.Length;i++) {
            if(!buttonParents[i].activeSelf) {
                buttonParents[i].SetActive(true);
            }
            if (i == correctImageIndex) {
                buttons[i].setCurrentChildIndex(currentSentenceIndex);
            }
            else {
                while (true)
                {
                    // For sentence indices 2 and 3, every wrong button gets child 1, which passes
                    // the check below at once.
                    if (currentSentenceIndex == 2 || currentSentenceIndex == 3)
                    {
                        rand = 1;
                    }
                    else
                    {
                        rand = rndBadSentence.getRandom(false);
                    }
                    
                    // A draw is kept only if it differs from the answer and is not one of the
                    // listed pairs. For example, with sentence 1 a draw of 2 is rejected and drawn
                    // again, while a draw of 3 is kept.
                    if (rand != currentSentenceIndex && 
                        !(currentSentenceIndex == 0 && rand == 5) &&
                        !(currentSentenceIndex == 1 && rand == 2) &&
                        !(currentSentenceIndex == 5 && rand == 1) &&
                        !(currentSentenceIndex == 5 && rand == 4))
                    {
                        break;
                    }
                    
                }
                
                buttons[i].setCurrentChildIndex(rand);
            }
            buttonParents[i].transform.DOMove(originalButtonPositions[i], moveTime).SetEase(Ease.Linear);
        }
        // Clicks open only after the sentence has slid back into place.
        sentence.transform.DOMove(originalSentencePosition, moveTime).SetEase(Ease.Linear).OnComplete(() => {
            canClick = true;    
        });
    }

    private void ButtonClicked(ObjectSequence target, MouseEventType type) {
		// Only a completed click counts, and only while the round is open and on a button not yet
		// rejected.
		if (type == MouseEventType.MouseUpAsButton && this.canClick && !alreadyClicked.Contains(target)) {
			int id = System.Array.IndexOf(this.buttons, target);
			if (id == this.correctImageIndex) {
                this.canClick = false;
                Debug.Log("Good click!");
				_goodFXSoundclip.Play();
                RegisterAnswer(id, true);
                for (int i=0;i<buttonParents.Length;i++) {
                    if (i != id) {
                        buttonParents[i].SetActive(false);
                    }
                }
                Instantiate(goodEffect, target.transform.position, Quaternion.identity);
				// Each sentence child must carry its own ObjectSequence with at least two
				// children. The correct answer switches it to the second one before the clip
				// plays.
				this.sentence.CurrentChild.GetComponent<ObjectSequence> ().setCurrentChildIndex (1);
                // The next round starts from the clip's SoundComplete event.
                _soundClips[currentSentenceIndex].Play().SoundComplete += SoundComplete;
			} else {
                Debug.Log("Bad click!");
				_badFXSoundclip.Play();
                RegisterAnswer(id, false);
				buttonParents[id].SetActive(false);
                alreadyClicked.Add(target);
			}
		}
    }
    private void SoundComplete(AudibleSound sound) {
        // asked already includes the round just answered. With toAsk = 6, the game ends when the
        // sixth round's clip finishes.
        if (asked >= toAsk) {
            Debug.Log("END GAME GOOD!");
            die();
        }
        else {
            for (int i = 0; i < buttonParents.Length; i++) {

                buttonParents[i].transform.DOMove(new Vector3(buttonParents[i].transform.position.x, -8f, buttonParents[i].transform.position.z), moveTime);
            }
            // Only the sentence tween triggers DoAsk. The parents move for the same time with
            // DOTween's default ease.
            sentence.transform.DOMove(new Vector3(sentence.transform.position.x, 8f, sentence.transform.position.z), moveTime).SetEase(Ease.Linear).OnComplete(() => {
                DoAsk();
            });
        }
    }
}
