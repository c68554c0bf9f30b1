/*
 * Runs a listen-and-pick game in rounds. Images slide up from below, with one showing a randomly
 * chosen child and the rest showing other children. Then that child's voice clip plays and clicks
 * open. A wrong click hides the image. The correct click hides the others and spawns an effect,
 * and when the effect reports done the images slide away and the next round begins, until toAsk
 * rounds are done.
 */
using System.Collections.Generic;
using UnityEngine;
using EduUtils.Interface;
using EduUtils.Visual;
using EduUtils.GameUtil;
using EduUtils.Events;
using EduUtils.Sound;
using DG.Tweening;

public class WordWithPictureMatch : StarsMainGameScript<int> {
    public AudioClip[] _clips;
    public AudioClip _goodFXClip;
	public AudioClip _badFXClip;
	public float moveTime = 0.7f;
	public int toAsk = 6;

    public ParticleSystemCleaner goodEffect;
    public ObjectSequence[] images;
    public GameObject relistenButton;
    //------------------------------------------------
    [SerializeField]
	private int asked = 0;
    private bool canClick;
    private Randomizer rndSentence;
    private Randomizer rndBadSentence;
	private int currentImageIndex;
    private int correctImageIndex;
    private List<ObjectSequence> alreadyClicked;
    private Vector3[] originalImagePositions;
    private SoundManager _sManager;
	/// <summary>
	/// Played by the chosen child index, so clip order must follow the images' children.
	/// </summary>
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
            originalImagePositions[i] = images[i].transform.position;
            images[i].transform.position = new Vector3(images[i].transform.position.x, -9f, images[i].transform.position.z);
        }

		relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;

        // Both randomizers use the first image's children, so every image must have the same
        // children in the same order.
        rndSentence = new Randomizer(images[0].children, true);
        rndBadSentence = new Randomizer(images[0].children, true);

        DoAsk();
	}
    private void DoAsk() {
        asked++;
        RegisterQuestion();

        alreadyClicked = new List<ObjectSequence>();
        currentImageIndex = rndSentence.getRandom(false);

        correctImageIndex = Random.Range(0, images.Length);
        int rand;
        for (int i=0;i<images.Length;i++) {
            if(!images[i].gameObject.activeSelf) {
                images[i].gameObject.SetActive(true);
            }
            if (i == correctImageIndex) {
                images[i].setCurrentChildIndex(currentImageIndex);
            }
            else {
                do {
                    rand = rndBadSentence.getRandom(false);
                }
                while (rand == currentImageIndex);
                images[i].setCurrentChildIndex(rand);
            }
            images[i].transform.DOMove(originalImagePositions[i], moveTime).SetEase(Ease.Linear);
        }
        // The extra 0.01 s lets the slide-in finish before the clip plays and clicks open.
        Invoke("CanClick", moveTime + 0.01f);
    }
    private void CanClick() {
        _soundClips[currentImageIndex].Play();
        canClick = true;
    }
    private void ImageClicked(ObjectSequence target, MouseEventType type) {
		// alreadyClicked keeps a rejected image from being registered again within the same round.
		if (type == MouseEventType.MouseUpAsButton && this.canClick && !alreadyClicked.Contains(target)) {
			int id = System.Array.IndexOf(this.images, target);
			if (id == this.correctImageIndex) {
                // Closing clicks here also turns off the relisten button until the next round
                // opens.
                this.canClick = false;
                Debug.Log("Good click!");
				_goodFXSoundclip.Play();
                RegisterAnswer(id, true);
                foreach (ObjectSequence image in images) {
                    if (image != target) {
                        image.gameObject.SetActive(false);
                    }
                }
                // The next round is driven by the effect's ParticleSystemDone event.
                Instantiate(goodEffect, target.transform.position, Quaternion.identity).ParticleSystemDone += GoodEffectDone;
			} else {
                Debug.Log("Bad click!");
				_badFXSoundclip.Play();
                RegisterAnswer(id, false);
				target.gameObject.SetActive(false);
                alreadyClicked.Add(target);
			}
		}
    }
    private void GoodEffectDone(ParticleSystemEvent target) {

        // asked was raised in DoAsk, so with toAsk = 6 the game ends after the sixth correct
        // answer's effect.
        if (asked >= toAsk) {
            Debug.Log("END GAME GOOD!");
            die();
        }
        else {
            for (int i = 0; i < images.Length; i++) {

                // Images return to y = -9 with DOTween's default ease, and DoAsk is invoked just
                // after they arrive.
                images[i].transform.DOMove(new Vector3(images[i].transform.position.x, -9f, images[i].transform.position.z), moveTime);
            }
            Invoke("DoAsk", moveTime + 0.01f);
        }
    }
    private void DoRelisten(GameObject target, MouseEventType type)
    {
        // Replays only while clicks are open and the clip is not already playing.
        if (type == MouseEventType.MouseUpAsButton && canClick && !_sManager.IsPlaying(_soundClips[currentImageIndex]))
        {
            _soundClips[currentImageIndex].Play();
        }
    }
}
