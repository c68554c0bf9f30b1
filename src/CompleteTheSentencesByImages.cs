/*
 * Runs a sentence-completion game with three picture slots: each round picks a sentence, then
 * fills the slots from that sentence's block of three image children, where the block's first
 * child is the answer. Images rise from y = -8 and the sentence drops from y = 8, and clicks open
 * once the sentence arrives. A correct click hides the other images, swaps the sentence's box for
 * its finished word and plays its clip. The clip's SoundComplete either ends the game or tweens
 * out and calls DoAsk. Wrong picks stay hidden until the next round.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils;
using EduUtils.Events;
using EduUtils.Visual;
using EduUtils.Interface;
using EduUtils.Sound;
using System;
using EduUtils.GameUtil;

public class CompleteTheSentencesByImages : StarsMainGameScript<int> {
	public AudioClip[] _clips;
	public AudioClip _goodFXClip;
	public AudioClip _badFXClip;

	public ParticleSystemCleaner goodEffect;
	public ObjectSequence sentence;
	public GameObject[] sentenceBoxes;
	public GameObject[] sentenceCorrectWords;
	public ObjectSequence[] images;

	[SerializeField]
	private int asked;
	private bool canClick; //Used to check whether the user can click or not (to prevent error in case of super fast farm clicker)
	private Randomizer rndSentence;
	private int currentSentenceIndex;
	private int correctImageIndex;
	private List<ObjectSequence> alreadyClicked;
	private Vector3[] originalImagePositions;
	private Vector3 originalSentencePosition;

	private SoundManager _sManager;
	private List<SoundClip> _soundClips;
	private SoundClip _goodFXSoundclip;
	private SoundClip _badFXSoundclip;

	public float moveTime = .7f;
	public int toAsk = 6;

	void Start() {
		SoundManager.reset();
		_sManager = SoundManager.getInstance();
		_soundClips = _sManager.addSounds(_clips, "VOICE");
		_goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
		_badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");

		originalImagePositions = new Vector3[images.Length];
		for (int i = 0; i < images.Length; ++i) {
			images[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += ImageClicked;
			originalImagePositions[i] = images[i].transform.position;
			images[i].transform.position = new Vector3(images[i].transform.position.x, -8f, images[i].transform.position.z);
		}

		originalSentencePosition = sentence.transform.position;
		sentence.transform.position = new Vector3(sentence.transform.position.x, 8f, sentence.transform.position.z);
		rndSentence = new Randomizer(sentence.children, true);
		DoAsk();
	}

	private void DoAsk() {
		// Counts questions asked; with toAsk = 6 the game ends after the sixth question is
		// answered correctly.
		++asked;
		RegisterQuestion();

		alreadyClicked = new List<ObjectSequence>();
		currentSentenceIndex = rndSentence.getRandom();
		sentence.setCurrentChildIndex(currentSentenceIndex);
		// Integer Range excludes 3, so the answer lands in slot 0, 1 or 2.
		correctImageIndex = UnityEngine.Random.Range(0, 3);
		int ran;
		List<int> randomsSoFar = new List<int>();
		// Offset 0 is reserved for the answer, so distractors can only take offsets 1 and 2.
		randomsSoFar.Add(0);
		// Fills exactly three slots, matching the three image children per sentence.
		for (int i = 0; i < 3; ++i) {
			if (!images[i].gameObject.activeSelf) {
				images[i].gameObject.SetActive(true);
			}

			if (i == correctImageIndex) {
				// Example of the block layout: for sentence 2 the answer is child 6 and the
				// distractors are children 7 and 8.
				images[i].setCurrentChildIndex(3 * currentSentenceIndex);
			} else {
				// Range(1, 3) yields 1 or 2, and the check forces the two distractors onto
				// different offsets.
				do ran = UnityEngine.Random.Range(1, 3);
				while (randomsSoFar.Contains(ran));
				randomsSoFar.Add(ran);
				images[i].setCurrentChildIndex(3 * currentSentenceIndex + ran);
			}

			images[i].transform.DOMove(originalImagePositions[i], moveTime).SetEase(Ease.Linear);
		}

		sentence.transform.DOMove(originalSentencePosition, moveTime).SetEase(Ease.Linear).OnComplete(()=>{ canClick = true; });
	}

	private void ImageClicked(ObjectSequence target, MouseEventType type) {
		if (type == MouseEventType.MOUSE_UP && canClick && !alreadyClicked.Contains(target)) {

			int index = Array.IndexOf(images, target);

			if (index == correctImageIndex) {
				canClick = false;
				Debug.Log("Good click!");
				_goodFXSoundclip.Play();
				RegisterAnswer(index, true);
				foreach (ObjectSequence img in images)
					if (img != target) img.gameObject.SetActive(false);

				// Both arrays are indexed by sentence, so each sentence hides its own empty box
				// and shows its own completed word.
				sentenceBoxes[currentSentenceIndex].SetActive(false);
				sentenceCorrectWords[currentSentenceIndex].SetActive(true);

				Instantiate(goodEffect, target.transform.position, Quaternion.identity);
				// The next round waits until the sentence clip finishes.
				_soundClips[currentSentenceIndex].Play().SoundComplete += SoundComplete;
			} else {
				Debug.Log("Bad click!");
				_badFXSoundclip.Play();
				RegisterAnswer(index, false);

				target.gameObject.SetActive(false);
				alreadyClicked.Add(target);
			}

		}
	}

	private void SoundComplete(AudibleSound sound) {
		if (asked >= toAsk) {
			Debug.Log("END GAME GOOD!");
			die();
		} else {
			// The image tweens are not awaited; the sentence tween's completion alone calls DoAsk.
			for (int i = 0; i < images.Length; ++i) {
				images[i].transform.DOMove(new Vector3(images[i].transform.position.x, -8f, images[i].transform.position.z), moveTime);
			}
			sentence.transform.DOMove(new Vector3(sentence.transform.position.x, 8f, sentence.transform.position.z), moveTime).SetEase(Ease.Linear).OnComplete(DoAsk);
		}
	}
}
