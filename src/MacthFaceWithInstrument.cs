/*
 * Two-part matching game: each round the player must find the image whose shown child matches a
 * voice clip and also the instrument at that same index. DoAsk scales images and instruments up
 * from near zero, giving each image a child drawn from rndImage. StartRound plays the clip and
 * opens clicks. The first correct find registers a further question. The second correct find
 * closes clicks, and its particle effect triggers EndRound, which counts the round and either ends
 * the game or shrinks everything and asks again.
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

public class MacthFaceWithInstrument : Interface.StarsMainGameScript<int> {

	public float moveTime = .6f;
	public int toAsk = 6;

	public AudioClip[] _clips;
	public AudioClip _goodFXClip;
	public AudioClip _badFXClip;
	public Visual.ParticleSystemCleaner goodEffect;
	public GameObject relistenButton;

	public Visual.ObjectSequence[] images;
	public GameObject[] instruments;

	[SerializeField]
	private int asked = 0;
	private bool canClick;
	/// <summary>
	/// canImageClick and canInstrumentClick track which half of the round is still open. canClick
	/// gates both halves and the relisten button.
	/// </summary>
	private bool canImageClick;
	private bool canInstrumentClick;
	private GameUtil.Randomizer rndCorrectImage;
	private GameUtil.Randomizer rndImage;
	private int correctImageIndex;
	private List<Visual.ObjectSequence> alreadyClickedImage;
	private List<GameObject> alreadyClickedInstrument;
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
		
		for (int i = 0; i < images.Length; i++){
			images[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += ImageClicked;
			images[i].transform.DOScale(.001f, .001f).SetEase(Ease.Linear);
		}

		for (int i = 0; i < instruments.Length; i++){
			instruments[i].AddComponent<MouseEventSystem>().MouseEvent += InstrumentClicked;
			instruments[i].transform.DOScale(.001f, .001f).SetEase(Ease.Linear);
		}
		
		relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;
		rndImage = new GameUtil.Randomizer (images[0].children, true);
		rndCorrectImage = new GameUtil.Randomizer (images [0].children, true);
		DoAsk ();
	}

	void DoAsk(){
		RegisterQuestion ();
		alreadyClickedImage = new List<Visual.ObjectSequence> ();
		alreadyClickedInstrument = new List<GameObject> ();
		// Redraws until the value is not 7, so child 7 is never chosen as the round's answer.
		do {
			correctImageIndex = rndCorrectImage.getRandom (false);
		} while(correctImageIndex == 7);
		// rndImage is reset every round before the image slots are filled from it.
		rndImage.randomRule.Reset();

		for (int i = 0; i < images.Length; i++){
			if(!images[i].gameObject.activeSelf){
				images[i].gameObject.SetActive(true);
			}

			images[i].setCurrentChildIndex( rndImage.getRandom (false) );
			images[i].transform.DOScale(1f, moveTime).SetEase(Ease.Linear);
		}

		for (int i = 0; i < instruments.Length; i++){
			if(!instruments[i].gameObject.activeSelf){
				instruments[i].gameObject.SetActive(true);
			}
			instruments[i].transform.DOScale(1f, moveTime).SetEase(Ease.Linear);
		}

		Invoke ("StartRound", moveTime + .01f);
	}

	void StartRound(){
		_soundClips [correctImageIndex].Play ();
		canClick = true;
		canImageClick = true;
		canInstrumentClick = true;
	}
	
	private void ImageClicked(Visual.ObjectSequence target, MouseEventType type) {		
		if(type == MouseEventType.Down) {
			if(canClick && canImageClick && !alreadyClickedImage.Contains(target)){
				int targetIndex = System.Array.IndexOf(images, target);

				// An image counts as correct by the child it currently shows, whereas an
				// instrument counts as correct by its position in the instruments array. The
				// instruments array therefore has to follow the same order as the image children.
				if (target.CurrentChildIndex == correctImageIndex){
					canImageClick = false;
					Debug.Log("Good click!");
					_goodFXSoundclip.Play();
					RegisterAnswer(targetIndex, true);
					for (int i = 0; i < images.Length; i++){
						if (i != targetIndex){
							images[i].gameObject.SetActive(false);
						}
					}

					// Whichever correct find comes second ends the round: clicks close and
					// EndRound waits for the effect to finish. While the instrument half is still
					// open, RegisterQuestion records it as another question and the effect plays
					// with no handler.
					if(!canInstrumentClick){
						canClick = false;
						Instantiate(goodEffect, target.transform.position, Quaternion.identity).ParticleSystemDone += EndRound;
					}
					else{
						RegisterQuestion();
						Instantiate(goodEffect, target.transform.position, Quaternion.identity);
					}
				}
				else{
					Debug.Log("Bad click!");
					_badFXSoundclip.Play();
					RegisterAnswer(targetIndex, false);
					images[targetIndex].gameObject.SetActive(false);
					alreadyClickedImage.Add(target);
				}
			}
		}
	}
	
	private void InstrumentClicked(GameObject target, MouseEventType type) {
		if(type == MouseEventType.Down) {
			if(canClick && canInstrumentClick && !alreadyClickedInstrument.Contains(target)){
				int targetIndex = System.Array.IndexOf(instruments, target);
				
				if (targetIndex == correctImageIndex){
					canInstrumentClick = false;
					Debug.Log("Good click!");
					_goodFXSoundclip.Play();
					RegisterAnswer(targetIndex, true);
					for (int i = 0; i < instruments.Length; i++){
						if (i != targetIndex){
							instruments[i].SetActive(false);
						}
					}

					if(!canImageClick){
						canClick = false;
						Instantiate(goodEffect, target.transform.position, Quaternion.identity).ParticleSystemDone += EndRound;
					}
					else{
						RegisterQuestion();
						Instantiate(goodEffect, target.transform.position, Quaternion.identity);
					}
				}
				else{
					Debug.Log("Bad click!");
					_badFXSoundclip.Play();
					RegisterAnswer(targetIndex, false);
					target.SetActive(false);
					alreadyClickedInstrument.Add(target);
				}
			}
		}
	}

	/// <summary>
	/// asked counts whole rounds, increased only after both halves are found. With toAsk 6, the
	/// game ends after the sixth round's effect finishes.
	/// </summary>
	private void EndRound(ParticleSystemEvent target){
		asked++;
		if (asked >= toAsk) {
			Debug.Log("END GAME GOOD!");
			die ();
		}
		else{
			for (int i = 0; i < images.Length; i++){
				images[i].transform.DOScale(.001f, moveTime).SetEase(Ease.Linear);
			}
			
			for (int i = 0; i < instruments.Length; i++){
				instruments[i].transform.DOScale(.001f, moveTime).SetEase(Ease.Linear);
			}
			// DoAsk runs once the shrink tweens have had moveTime to finish.
			Invoke ("DoAsk", moveTime + .01f);
		}
	}
	
	private void DoRelisten(GameObject target, MouseEventType type) {
		if(type == MouseEventType.Down) {
			// The clip is not restarted while it is still playing.
			if(canClick && !_sManager.IsPlaying(_soundClips [correctImageIndex])) {
				_soundClips [correctImageIndex].Play();
			}
		}
	}
}
