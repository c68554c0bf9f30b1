/*
 * Spelling game where each question shows a row of images and the player must tap the correct one,
 * while letter tiles spell the name of that image's shown child. DoAsk slides the images down from
 * y = 8 and the letters up from y = -8 to their saved positions. StartRound opens clicks once that
 * move ends. A correct tap hides the other images and plays the answer's voice clip. When the clip
 * completes, SoundComplete either ends the game or slides everything off so RoundDone can clear
 * the letters and ask again.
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

public class GuessWordFromRandomLetters : Interface.StarsMainGameScript<int> {

	public float moveTime = .6f;
	public int toAsk = 6;

	public AudioClip[] _clips;
	public AudioClip _goodFXClip;
	public AudioClip _badFXClip;
	public Visual.ParticleSystemCleaner goodEffect;

	public Visual.ObjectSequence[] images;
	public Visual.ObjectSequence[] letters;

	/// <summary>
	/// Counts questions started. DoAsk increments it before anything else, so with toAsk 6 the game
	/// ends when the sixth question's voice clip completes.
	/// </summary>
	[SerializeField]
	private int asked = 0;
	private bool canClick;
	private GameUtil.Randomizer rndImage;
	private GameUtil.Randomizer rndLetter;
	private int currentImageIndex;
	private int correctImageIndex;
	private List<Visual.ObjectSequence> alreadyClicked;
	private Vector3[] originalImagePositions;
	private Vector3[] originalLetterPositions;
	private Sound.SoundManager _sManager;
	private List<Sound.SoundClip> _soundClips;
	private Sound.SoundClip _goodFXSoundclip;
	private Sound.SoundClip _badFXSoundclip;

	void Start(){
		Sound.SoundManager.reset ();
		_sManager = Sound.SoundManager.getInstance ();
		_soundClips = _sManager.addSounds (_clips, "VOICE");
		_goodFXSoundclip = _sManager.addSound (_goodFXClip, "SFX");
		_badFXSoundclip = _sManager.addSound (_badFXClip, "SFX");

		originalImagePositions = new Vector3[images.Length];
		for (int i = 0; i < images.Length; i++) {
			images[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += ImageClicked;
			originalImagePositions[i] = images[i].transform.position;
			images[i].transform.position = new Vector3(images[i].transform.position.x, 8, images[i].transform.position.z);
		}

		originalLetterPositions = new Vector3[letters.Length];
		for (int i = 0; i < letters.Length; i++) {
			originalLetterPositions[i] = letters[i].transform.position;
			letters[i].transform.position = new Vector3(letters[i].transform.position.x, -8, letters[i].transform.position.z);
			letters[i].gameObject.SetActive(false);
		}
		rndImage = new GameUtil.Randomizer (0, 4, true);
		rndLetter = new GameUtil.Randomizer (letters, true);
		DoAsk ();
	}
	
	void DoAsk(){
		asked++;
		RegisterQuestion ();
		alreadyClicked = new List<Visual.ObjectSequence> ();
		// currentImageIndex picks a pair of children in every image sequence: the even child is
		// the correct picture and the odd child the distractor. With currentImageIndex 3, the
		// correct slot shows child 6 and every other slot child 7. The same index picks the voice
		// clip.
		currentImageIndex = rndImage.getRandom (false);
		correctImageIndex = Random.Range (0, images.Length);
		int ran;

		for (int i = 0; i < images.Length; i++){
			if(!images[i].gameObject.activeSelf){
				images[i].gameObject.SetActive(true);
			}

			if(i == correctImageIndex){
				images[i].setCurrentChildIndex( 2 * currentImageIndex);
			}
			else{
				images[i].setCurrentChildIndex( 2 * currentImageIndex + 1);
			}
			images[i].transform.DOMove(originalImagePositions[i], moveTime).SetEase(Ease.Linear);
		}

		// One tile is placed per character of the correct child's name. Each character is
		// lowercased, matched by GetLetterIndex and shown on a tile drawn from rndLetter.
		for (int i = 0; i <images[correctImageIndex].CurrentChild.name.Length; i++) {
			ran = rndLetter.getRandom (false);
			letters [ran].gameObject.SetActive (true);
			letters [ran].setCurrentChildIndex (GetLetterIndex (images[correctImageIndex].CurrentChild.name [i].ToString ().ToLower ()));
			letters [ran].transform.DOMove(originalLetterPositions[ran], moveTime).SetEase(Ease.Linear);
		}
		Invoke ("StartRound", moveTime + .01f);
	}

	/// <summary>
	/// Searches letters[0] for the child whose lowercased name equals the character and returns 0
	/// when none matches. The index is then applied to whichever tile was drawn, so every letter
	/// sequence is expected to list its children in the same order.
	/// </summary>
	int GetLetterIndex(string imageLetter){
		int letterIndex = 0;
		for (int i = 0; i < letters [0].children.Length; i++) {
			if(letters[0].children[i].name.ToLower() == imageLetter){
				letterIndex = i;
				break;
			}
		}
		return letterIndex;
	}

	void StartRound(){
		canClick = true;
	}
	
	private void ImageClicked (Visual.ObjectSequence target, MouseEventType type) {	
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

					Instantiate(goodEffect, target.transform.position, Quaternion.identity);
					_soundClips[currentImageIndex].Play().SoundComplete += SoundComplete;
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

	private void SoundComplete(Sound.AudibleSound sound){
		if (asked >= toAsk) {
			Debug.Log("END GAME GOOD!");
			die ();
		}
		else{
			for (int i = 0; i < images.Length; i++){
				images[i].transform.DOMove(new Vector3(images[i].transform.position.x, 8, images[i].transform.position.z), moveTime);
			}
			for (int i = 0; i < letters.Length; i++) {
				letters [i].transform.DOMove(new Vector3(letters[i].transform.position.x, -8, letters[i].transform.position.z), moveTime);
			}
			Invoke ("RoundDone", moveTime + .01f);
		}
	}
	
	/// <summary>
	/// Runs after the slide-out has had moveTime to finish. It disables every letter tile and
	/// resets rndLetter's rule before DoAsk draws tiles again.
	/// </summary>
	void RoundDone(){
		for (int i = 0; i < letters.Length; i++) {
			if(letters[i].gameObject.activeSelf){
				letters[i].gameObject.SetActive(false);
			}
		}
		rndLetter.randomRule.Reset ();
		DoAsk ();
	}

}
