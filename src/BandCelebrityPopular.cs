/*
 * Runs a sentence-to-picture quiz in rounds. A sentence slides down from above and a row of images
 * slides up from below. One image shows the child that matches the sentence, and the others show
 * different children that do not repeat. A wrong click hides that image. The right click hides the
 * rest, spawns an effect and plays the sentence's voice clip, and when the clip ends everything
 * slides away and the next round starts, until toAsk is reached.
 */
using System.Collections.Generic;
using UnityEngine;
using EduUtils.Interface;
using EduUtils.Visual;
using EduUtils.GameUtil;
using EduUtils.Events;
using EduUtils.Sound;
using DG.Tweening;

public class BandCelebrityPopular : StarsMainGameScript<int> {
    /// <summary>
    /// Voice clips are picked by sentence child index, so their order must follow
    /// sentence.children.
    /// </summary>
    public AudioClip[] _clips;
    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;
    public float moveTime = 0.6f;
    public int toAsk = 6;

    public ParticleSystemCleaner goodEffect;
    public ObjectSequence sentence;
    public ObjectSequence[] images;
    //------------------------------------------------
    [SerializeField]
	private int asked = 0;
    private bool canClick;
    private Randomizer rndSentence;
    private Randomizer rndBadSentence;
	private int currentSentenceIndex;
    private int correctImageIndex;
    private List<ObjectSequence> alreadyClicked;
    private Vector3[] originalImagePositions;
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

        originalImagePositions = new Vector3[images.Length];
        for (int i=0;i<images.Length;i++) {
            images[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += ImageClicked;
            // The position in the scene is saved before the image is parked at y = -8, so DoAsk
            // can tween it back.
            originalImagePositions[i] = images[i].transform.position;
            images[i].transform.position = new Vector3(images[i].transform.position.x, -8f, images[i].transform.position.z);
        }
        originalSentencePosition = sentence.transform.position;
        sentence.transform.position = new Vector3(sentence.transform.position.x, 10f, sentence.transform.position.z);

        // Both randomizers draw sentence child indices, and the images are set with the same
        // indices, so each image needs children in the same order as the sentence.
        rndSentence = new Randomizer(sentence.children, true);
        rndBadSentence = new Randomizer(sentence.children, true);

        DoAsk();
	}
    private void DoAsk() {
        RegisterQuestion();

        alreadyClicked = new List<ObjectSequence>();
        currentSentenceIndex = rndSentence.getRandom(false);
        sentence.setCurrentChildIndex(currentSentenceIndex);

        // Integer Random.Range excludes the upper bound, so with 3 images the correct slot is 0, 1
        // or 2.
        correctImageIndex = Random.Range(0, images.Length);
        int rand;
		List<int> alreadyChanged = new List<int>();
		// Seeding with the answer keeps wrong images off it, and adding each pick stops repeats.
		// The loop can only finish if the sentence has at least as many children as there are
		// images.
		alreadyChanged.Add(currentSentenceIndex);
						
        for (int i=0;i<images.Length;i++) {
            if(!images[i].gameObject.activeSelf) {
                images[i].gameObject.SetActive(true);
            }
            if (i == correctImageIndex) {
                images[i].setCurrentChildIndex(currentSentenceIndex);
            }
            else {
                do {
                    rand = rndBadSentence.getRandom(false);
                }
                while (alreadyChanged.Contains(rand));
				alreadyChanged.Add (rand);
                images[i].setCurrentChildIndex(rand);
                
            }
            images[i].transform.DOMove(originalImagePositions[i], moveTime).SetEase(Ease.Linear);
        }
        // Clicks open when the sentence finishes sliding in. The images use the same moveTime, so
        // they arrive together.
        sentence.transform.DOMove(originalSentencePosition, moveTime).SetEase(Ease.Linear).OnComplete(()=>{
            canClick = true;    
        });
    }

    private void ImageClicked(ObjectSequence target, MouseEventType type) {
		if (type == MouseEventType.MouseUpAsButton && canClick && !alreadyClicked.Contains(target)) {
			int id = System.Array.IndexOf(this.images, target);
			if (id == correctImageIndex) {
                // Closing clicks at once stops further answers while the effect and clip play.
                canClick = false;
                Debug.Log("Good click!");
				_goodFXSoundclip.Play();
                RegisterAnswer(id, true);
                for (int i=0;i<images.Length;i++) {
                    if (i != id) {
                        images[i].gameObject.SetActive(false);
                    }
                }
                Instantiate(goodEffect, target.transform.position, Quaternion.identity);
                // The next round is driven by the clip's SoundComplete, not by a timer.
                _soundClips[currentSentenceIndex].Play().SoundComplete += SoundComplet;
			} else {
                Debug.Log("Bad click!");
				_badFXSoundclip.Play();
                RegisterAnswer(id, false);
                images[id].gameObject.SetActive(false);
                alreadyClicked.Add(target);
			}
		}
	}
    private void SoundComplet(AudibleSound sound) {
        asked++;
        // With toAsk = 6, the sixth correct clip takes asked from 5 to 6 and calls die.
        if (asked >= toAsk) {
            Debug.Log("END GAME GOOD!");
            die();
        }
        else {
            for (int i = 0; i < images.Length; i++) {

                images[i].transform.DOMove(new Vector3(images[i].transform.position.x, -8f, images[i].transform.position.z), moveTime);
            }
            // Only this tween triggers DoAsk. The image tweens have the same length but DOTween's
            // default ease.
            sentence.transform.DOMove(new Vector3(sentence.transform.position.x, 10f, sentence.transform.position.z), moveTime).SetEase(Ease.Linear).OnComplete(() => {
                DoAsk();
            });
        }
    }
}
