/*
 * Runs a picture-choice game: each round shows one sentence, plays its voice clip and deals the
 * images, one set to the sentence's own child index and the rest to distinct distractor indices.
 * Start parks the images at y = -8 and the sentence at y = 8, then DoAsk tweens them back in.
 * ImageClicked hides wrong picks. A correct pick spawns an effect whose handler, GoodEffectDone,
 * counts the round and then either ends the game or tweens everything out and calls DoAsk again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils;
using EduUtils.Events;
using EduUtils.Visual;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.GameUtil;

public class ChooseTheRightImgae : StarsMainGameScript<int> {
	public AudioClip[] _clips;
	public AudioClip _goodFXClip;
	public AudioClip _badFXClip;

	public ParticleSystemCleaner goodEffect;
	public GameObject relistenButton;
	public ObjectSequence sentence;
	public ObjectSequence[] images;

	/// <summary>
	/// Counts correct answers and is raised only in GoodEffectDone, so with toAsk = 6 the sixth
	/// correct pick ends the game.
	/// </summary>
	[SerializeField]
	private int asked;
	private bool canClick; //Used to check whether the user can click or not (to prevent error in case of super fast farm clicker)
	private Randomizer rndSentence;
	/// <summary>
	/// A separate randomizer for distractor indices, so their draws do not go through rndSentence.
	/// </summary>
	private Randomizer rndBadSentence;
	private int currentSentenceIndex;
	private int correctImageIndex;
	/// <summary>
	/// Holds the images picked wrongly this round; each DoAsk makes a new list so those images are
	/// ignored only until the next question.
	/// </summary>
	private List<ObjectSequence> alreadyClicked;
	private Vector3[] originalImagePositions;
	private Vector3 originalSentencePosition;

	private SoundManager _sManager;
	private List<SoundClip> _soundClips;
	private SoundClip _goodFXSoundclip;
	private SoundClip _badFXSoundclip;

	public float moveTime = .3f;
	public int toAsk = 6;

	void Start() {
		SoundManager.reset();
		_sManager = SoundManager.getInstance();
		_soundClips = _sManager.addSounds(_clips, "VOICE");
		_goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
		_badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");

		relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;
		originalImagePositions = new Vector3[images.Length];
		for (int i = 0; i < images.Length; ++i) {
			images[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += ImageClicked;
			originalImagePositions[i] = images[i].transform.position;
			// Each image is moved to y = -8 so DoAsk can slide it back to the position saved just
			// above.
			images[i].transform.position = new Vector3(images[i].transform.position.x, -8f, images[i].transform.position.z);
		}

		originalSentencePosition = sentence.transform.position;
		sentence.transform.position = new Vector3(sentence.transform.position.x, 8f, sentence.transform.position.z);
		rndSentence = new Randomizer(sentence.children, true);
		rndBadSentence = new Randomizer(sentence.children, true);
		DoAsk();
	}

	private void DoAsk() {
		RegisterQuestion();

		alreadyClicked = new List<ObjectSequence>();
		currentSentenceIndex = rndSentence.getRandom();
		sentence.setCurrentChildIndex(currentSentenceIndex);
		// Range with ints excludes the upper bound, so the answer lands in slot 0, 1, 2 or 3.
		correctImageIndex = UnityEngine.Random.Range(0, 4);
		int ran;
		List<int> randomsSoFar = new List<int>();
		// Seeding with the sentence index keeps every distractor from showing the correct picture.
		randomsSoFar.Add(currentSentenceIndex);
		for (int i = 0; i < images.Length; ++i) {
			if (!images[i].gameObject.activeSelf) {
				images[i].gameObject.SetActive(true);
			}

			if (i == correctImageIndex) {
				images[i].setCurrentChildIndex(currentSentenceIndex);
			} else {
				// Redraws until the index is unused, so distractors differ from the answer and
				// from each other; there must be at least images.Length distinct children or this
				// never finishes.
				do ran = rndBadSentence.getRandom();
				while (randomsSoFar.Contains(ran));
				randomsSoFar.Add(ran);
				images[i].setCurrentChildIndex(ran);
			}

			images[i].transform.DOMove(originalImagePositions[i], moveTime).SetEase(Ease.Linear);
		}

		// Clicks stay blocked until the sentence has arrived; its clip is looked up by the same
		// index as the sentence child.
		sentence.transform.DOMove(originalSentencePosition, moveTime).SetEase(Ease.Linear).OnComplete(()=>{
			_soundClips[currentSentenceIndex].Play();
			canClick = true;
		});
	}

	private void ImageClicked(ObjectSequence target, MouseEventType type) {
		if (type == MouseEventType.MOUSE_UP && canClick && !alreadyClicked.Contains(target)) {

			int index = Array.IndexOf(images, target);

			if (index == correctImageIndex) {
				canClick = false;
				Debug.Log("Good click!");
				_goodFXSoundclip.Play();
				RegisterAnswer(index, true);
				// After a correct pick the other images are hidden and canClick stays false until
				// the next DoAsk sets it again.
				foreach (ObjectSequence img in images)
					if (img != target) img.gameObject.SetActive(false);

				Instantiate(goodEffect, target.transform.position, Quaternion.identity).ParticleSystemDone += GoodEffectDone;
			} else {
				Debug.Log("Bad click!");
				_badFXSoundclip.Play();
				RegisterAnswer(index, false);

				target.gameObject.SetActive(false);
				alreadyClicked.Add(target);
			}

		}
	}

	private void GoodEffectDone(ParticleSystemEvent target) {
		++asked;
		if (asked >= toAsk) {
			Debug.Log("END GAME GOOD!");
			die();
		} else {
			for (int i = 0; i < images.Length; ++i) {
				// The image tweens are not awaited; only the sentence tween's completion starts
				// DoAsk.
				images[i].transform.DOMove(new Vector3(images[i].transform.position.x, -8f, images[i].transform.position.z), moveTime);
			}
			sentence.transform.DOMove(new Vector3(sentence.transform.position.x, 8f, sentence.transform.position.z), moveTime).SetEase(Ease.Linear).OnComplete(DoAsk);
		}
	}

	private void DoRelisten(GameObject target, MouseEventType type) {
		// Replays only when clicking is allowed and the clip is not already playing, so repeated
		// presses do not stack playback.
		if (type == MouseEventType.MOUSE_UP && canClick && !_sManager.IsPlaying(_soundClips[currentSentenceIndex])) {
			_soundClips[currentSentenceIndex].Play();
		}
	}
}
