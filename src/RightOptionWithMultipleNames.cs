/*
 * Sentence-to-picture game: a sentence child is shown and voiced, and the player taps the matching
 * image among distractors. DoAsk places the answering image child in a random slot and fills the
 * other slots with distinct drawn children. Images rise from y = -9 and the sentence drops from y
 * = 8. When the sentence tween ends, the clip plays and clicks open. A correct tap's particle
 * effect calls GoodEffectDone, which counts the answer and either ends the game or moves
 * everything off, chaining DoAsk from the sentence's exit tween.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using EduUtils;
using EduUtils.Events;
using Visual = EduUtils.Visual;
using Sound = EduUtils.Sound;
using GameUtil = EduUtils.GameUtil;
using Interface = EduUtils.Interface;

public class RightOptionWithMultipleNames : Interface.StarsMainGameScript<int> {
	
	public float moveTime = .6f;
	public int toAsk = 6;	

	public AudioClip[] _clips;
	public AudioClip _goodFXClip;
	public AudioClip _badFXClip;
	public Visual.ParticleSystemCleaner goodEffect;
	public GameObject relistenButton;

	public Visual.ObjectSequence sentence;
	public Visual.ObjectSequence[] images;
	/// <summary>
	/// Indexed by sentence child index; each entry is the image child index that answers that
	/// sentence.
	/// </summary>
	public int[] correctImageIndexes;

	[SerializeField]
	private int asked = 0;
	private bool canClick;
	private GameUtil.Randomizer rndSentence;
	private GameUtil.Randomizer rndBadSentence;
	private int currentSentenceIndex;
	private int correctImageIndex;
	private List<Visual.ObjectSequence> alreadyClicked;
	private Vector3[] originalImagePositions;
	private Vector3 originalSentencePosition;
	private Sound.SoundManager _sManager;
	private List<Sound.SoundClip> _soundClips;
	private Sound.SoundClip _goodFXSoundclip;
	private Sound.SoundClip _badFXSoundclip;

	// Use this for initialization
	void Start(){
		Sound.SoundManager.reset ();
		_sManager = Sound.SoundManager.getInstance ();
		_soundClips = _sManager.addSounds (_clips, "VOICE");
		_goodFXSoundclip = _sManager.addSound (_goodFXClip, "SFX");
		_badFXSoundclip = _sManager.addSound (_badFXClip, "SFX");
		
		relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;

		originalImagePositions = new Vector3[images.Length];
		for (int i = 0; i < images.Length; i++) {
			images[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += ImageClicked;
			originalImagePositions[i] = images[i].transform.position;
			images[i].transform.position = new Vector3(images[i].transform.position.x, -9, images[i].transform.position.z);
		}

		originalSentencePosition = sentence.transform.position;
		sentence.transform.position = new Vector3(sentence.transform.position.x, 8, sentence.transform.position.z);

		rndSentence = new GameUtil.Randomizer (sentence.children, true);
		rndBadSentence = new GameUtil.Randomizer (images[0].children, true);
		DoAsk ();
	}

	void DoAsk(){
		RegisterQuestion ();
		alreadyClicked = new List<Visual.ObjectSequence> ();
		currentSentenceIndex = rndSentence.getRandom (false);
		sentence.setCurrentChildIndex (currentSentenceIndex);
		correctImageIndex = Random.Range (0, images.Length);
		int ran;
		// usedNumbers starts with the answer's child so that no distractor repeats it or another
		// distractor. For example, with correctImageIndexes[2] = 5, sentence 2 leaves child 5 only
		// in the correct slot.
		List<int> usedNumbers = new List<int> ();
		usedNumbers.Add (correctImageIndexes[currentSentenceIndex]);

		for (int i = 0; i < images.Length; i++){
			if(!images[i].gameObject.activeSelf){
				images[i].gameObject.SetActive(true);
			}

			if(i == correctImageIndex){
				images[i].setCurrentChildIndex(correctImageIndexes[currentSentenceIndex]);
			}
			else{
				// Redraws until the value is unused, and for sentence 4 also skips child 1. The
				// loop only ends when such a value turns up, so images[0] needs enough children to
				// fill every slot.
				do{
					ran = rndBadSentence.getRandom (false);
				}while(usedNumbers.Contains(ran) || (currentSentenceIndex == 4 && ran == 1));
				usedNumbers.Add(ran);
				images[i].setCurrentChildIndex(ran);
			}

			images[i].transform.DOMove(originalImagePositions[i], moveTime).SetEase(Ease.Linear);
		}
		// The clip plays and clicks open only after the sentence reaches its place.
		sentence.transform.DOMove (originalSentencePosition, moveTime).SetEase (Ease.Linear).OnComplete (() => {
			_soundClips[currentSentenceIndex].Play();
			canClick = true;
		});
	}
	
	private void ImageClicked(Visual.ObjectSequence target, MouseEventType type) {		
		if(type == MouseEventType.Down) {
			if(canClick && !alreadyClicked.Contains(target)){
				int targetIndex = System.Array.IndexOf(images, target);
				
				if (targetIndex == correctImageIndex){
					canClick = false;
					Debug.Log("Good click!");
					_goodFXSoundclip.Play();
					RegisterAnswer(targetIndex, true);
					foreach (Visual.ObjectSequence image in images){
						if (image != target){
							image.gameObject.SetActive(false);
						}
					}

					Instantiate(goodEffect, target.transform.position, Quaternion.identity).ParticleSystemDone += GoodEffectDone;
				}
				else{
					Debug.Log("Bad click!");
					_badFXSoundclip.Play();
					RegisterAnswer(targetIndex, false);
					target.gameObject.SetActive(false);
					alreadyClicked.Add(target);
				}
			}
		}
	}

	private void GoodEffectDone(ParticleSystemEvent target){
		// asked counts correct answers, so with toAsk 6 the game ends when the sixth answer's
		// effect finishes.
		asked ++;
		if(asked >= toAsk){
			Debug.Log("END GAME GOOD!");
			die();
		}else{
			for (int i = 0; i < images.Length; i++){
				images[i].transform.DOMove(new Vector3(images[i].transform.position.x, -9, images[i].transform.position.z), moveTime);
			}
			// DoAsk is chained to the end of the sentence's exit tween rather than a timer, while
			// the images move off over the same moveTime.
			sentence.transform.DOMove (new Vector3 (sentence.transform.position.x, 8, sentence.transform.position.z), moveTime).SetEase (Ease.Linear).OnComplete (DoAsk);
		}
	}

	private void DoRelisten(GameObject target, MouseEventType type) {
		if(type == MouseEventType.Down) {
			if(canClick && !_sManager.IsPlaying(_soundClips [currentSentenceIndex])) {
				_soundClips [currentSentenceIndex].Play();
			}
		}
	}
}
