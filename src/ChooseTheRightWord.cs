/*
 * Runs a fill-in-the-word game: each round picks a sentence, sets one word card to that sentence's
 * index and the others to distinct distractors, then slides the cards in from x = 13 and the
 * sentence in from y = 7. A correct click detaches that card, flies it to the sentence's blank,
 * puts it under the sentence and plays the sentence clip. The clip's SoundComplete handler either
 * ends the game or tweens everything out and calls DoAsk. A wrong click hides that card's holder
 * for the rest of the round.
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

public class ChooseTheRightWord : StarsMainGameScript<int> {
	public AudioClip[] _clips;
	public AudioClip _goodFXClip;
	public AudioClip _badFXClip;

	public ParticleSystemCleaner goodEffect;
	public ObjectSequence sentence;
	public GameObject[] sentenceCadre;
	public GameObject[] wordParents;
	public GameObject[] wordCadre;
	public ObjectSequence[] words;
	/// <summary>
	/// Indexed by sentence child index; each entry is the world position where the correct word
	/// lands for that sentence.
	/// </summary>
	public Vector3[] correctWordPositions;

	[SerializeField]
	private int asked;
	private bool canClick; //Used to check whether the user can click or not (to prevent error in case of super fast farm clicker)
	private Randomizer rndSentence;
	private Randomizer rndWord;
	private int currentSentenceIndex;
	private int correctWordIndex;
	private Vector3[] originalWordPositions;
	private Vector3 originalSentencePosition;
	private List<ObjectSequence> alreadyClicked;
	/// <summary>
	/// Saved in Start because a correct word is reparented to the sentence and DoAsk must put it
	/// back.
	/// </summary>
	private Transform[] wordOriginalParents;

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

		rndSentence = new Randomizer(sentence.children, true);
		// Distractor indices come from the first word's children, so every word card is expected
		// to share that child layout.
		rndWord = new Randomizer(words[0].children, true);
		wordOriginalParents = new Transform[words.Length];
		originalWordPositions = new Vector3[words.Length];
		for (int i = 0; i < words.Length; ++i) {
			words[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += WordClicked;
			wordOriginalParents[i] = words[i].transform.parent;
			originalWordPositions[i] = wordParents[i].transform.position;
			wordParents[i].transform.position = new Vector3(13f, wordParents[i].transform.position.y, wordParents[i].transform.position.z);
		}

		originalSentencePosition = sentence.transform.position;
		sentence.transform.position = new Vector3(sentence.transform.position.x, 7f, sentence.transform.position.z);
		DoAsk();
	}

	private void DoAsk() {
		// Counted when a question is asked, so with toAsk = 6 the SoundComplete after the sixth
		// question's correct answer ends the game.
		++asked;
		RegisterQuestion();

		alreadyClicked = new List<ObjectSequence>();

		currentSentenceIndex = rndSentence.getRandom();
		sentence.setCurrentChildIndex(currentSentenceIndex);
		// Integer Range excludes the maximum, so only slot 0 or 1 gets the answer.
		correctWordIndex = UnityEngine.Random.Range(0,2);
		int ran;
		List<int> randomsSoFar = new List<int>();
		randomsSoFar.Add(currentSentenceIndex);
		for (int i = 0; i < words.Length; ++i) {
			if (!wordParents[i].gameObject.activeSelf) {
				wordParents[i].gameObject.SetActive(true);
			}
			// Undoes the previous round's reparenting; a local position of zero puts the word back
			// in its slot.
			if (words[i].transform.parent != wordOriginalParents[i]) {
				words[i].transform.parent = wordOriginalParents[i];
				words[i].transform.localPosition = Vector3.zero;
			}
			if (!wordCadre[i].activeSelf) {
				wordCadre[i].SetActive(true);
			}

			if (i == correctWordIndex) {
				words[i].setCurrentChildIndex(currentSentenceIndex);
			} else {
				do ran = rndWord.getRandom();
				while (randomsSoFar.Contains(ran));
				randomsSoFar.Add(ran);
				words[i].setCurrentChildIndex(ran);
			}

			wordParents[i].transform.DOMove(originalWordPositions[i], moveTime).SetEase(Ease.Linear);
		}

		sentence.transform.DOMove(originalSentencePosition, moveTime).SetEase(Ease.Linear).OnComplete(()=>{ canClick = true; });
	}

	private void WordClicked(ObjectSequence target, MouseEventType type) {
		if (type == MouseEventType.MOUSE_UP && canClick && !alreadyClicked.Contains(target)) {

			int index = Array.IndexOf(words, target);

			// Correctness is judged by whether the card's shown child matches the sentence index,
			// not by correctWordIndex.
			if (target.CurrentChildIndex == currentSentenceIndex) {
				canClick = false;
				Debug.Log("Good click!");
				_goodFXSoundclip.Play();
				RegisterAnswer(index, true);

				// Hides the current sentence's blank frame so the flying word takes its place.
				sentenceCadre[currentSentenceIndex].SetActive(false);
				for (int i = 0; i < words.Length; ++i) {
					if (i != index) {
						wordParents[i].SetActive(false);
					}
				}

				Instantiate(goodEffect, target.transform.position, Quaternion.identity);
				wordCadre[index].SetActive(false);
				// Detaching first lets the word tween in world space apart from its holder;
				// putting it under the sentence afterwards makes it leave with the sentence.
				target.transform.parent = null;
				target.transform.DOMove(correctWordPositions[sentence.CurrentChildIndex], moveTime).SetEase(Ease.Linear).OnComplete(() => {
					Instantiate(goodEffect, target.transform.position, Quaternion.identity);
					target.transform.parent = sentence.transform;
					_soundClips[currentSentenceIndex].Play().SoundComplete += SoundComplete;
				});
			} else {
				Debug.Log("Bad click!");
				_badFXSoundclip.Play();
				RegisterAnswer(index, false);

				// Hides the card's parent holder; DoAsk reactivates the holder next round.
				target.transform.parent.gameObject.SetActive(false);
				alreadyClicked.Add(target);
			}

		}
	}

	private void SoundComplete(AudibleSound sound) {
		if (asked >= toAsk) {
			Debug.Log("END GAME GOOD!");
			die();
		} else {
			for (int i = 0; i < words.Length; ++i) {
				wordParents[i].transform.DOMove(new Vector3(13f, wordParents[i].transform.position.y, wordParents[i].transform.position.z), moveTime);
			}
			// Only the sentence tween's completion calls DoAsk; the word holders move out without
			// being awaited.
			sentence.transform.DOMove(new Vector3(sentence.transform.position.x, 7f, sentence.transform.position.z), moveTime).SetEase(Ease.Linear).OnComplete(DoAsk);
		}
	}
}
