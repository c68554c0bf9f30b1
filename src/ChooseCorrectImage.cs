/*
 * Runs an image-choice quiz with no sentence, where the tiles slide up from y = -10. Each round
 * one random tile shows an image from the good range, and every other tile shows a distinct image
 * from the bad range. Start registers the effect sounds, hooks the clicks and parks the tiles,
 * then DoAsk fills and animates them; after the slide, StartRound opens input through Invoke. A
 * correct click hides the others, and after a fixed 1.7 s GoodEffectDone slides all tiles down.
 * CheckEnd then ends the game or calls DoAsk.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using Random = UnityEngine.Random;

public class ChooseCorrectImage : StarsMainGameScript<ObjectSequence>
{
    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;
    public ParticleSystemCleaner goodEffect;
    public ObjectSequence[] images;
    public float moveTime = 0.7f;
    public int toAsk = 8;

    [SerializeField]
    private int asked = 0;

    private bool canClick = false;

    private Randomizer rndGoodImage;
    private Randomizer rndBadImage;
    private int corectImageIndex;
    private int goodIndex;
    private Vector3[] imageOriginalPositions;
    private List<ObjectSequence> alreadyClicked;

    private SoundManager _sManager;

    private SoundClip _goodFXSoundclip;
    private SoundClip _badFXSoundclip;

    private void Start()
    {
        SoundManager.reset();
        _sManager = SoundManager.getInstance();
        _goodFXSoundclip = _sManager.addSound(_goodFXClip,"SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip,"SFX");

        // Good pictures are drawn from child indexes 21 to 32 of each tile's sequence and bad ones
        // from 0 to 20, so every entry of images needs children covering both ranges.
        rndGoodImage = new Randomizer(21, 32, true);
        rndBadImage = new Randomizer(0, 20, true);
      
        imageOriginalPositions = new Vector3[images.Length];
        for (var i = 0; i < images.Length; i++)
        {
            imageOriginalPositions[i] = images[i].transform.position;
            images[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += ImageClicked;
            images[i].transform.position = new Vector3(images[i].transform.position.x, -10, images[i].transform.position.z);
        }
        DoAsk();
    }

    private void DoAsk()
    {
        asked++;
        RegisterQuestion();
        alreadyClicked = new List<ObjectSequence>();

        corectImageIndex = Random.Range(0, images.Length);
        goodIndex = rndGoodImage.getRandom(false);
        // Seeded with goodIndex so a bad tile can't repeat the target image, and each bad pick is
        // added so that no two tiles share an image.
        List<int> alreadyGoodIndex = new List<int>();
        alreadyGoodIndex.Add(goodIndex);

        int badRndIdx;
        
        for (var i = 0; i < images.Length; i++)
        {
            if(!images[i].gameObject.activeSelf)
                images[i].gameObject.SetActive(true);
            if (i == corectImageIndex)
                images[i].setCurrentChildIndex(goodIndex);
            else
            {
                // Redraws until the bad pick is not yet used this round.
                do
                {
                    badRndIdx = rndBadImage.getRandom(false);
                } while (alreadyGoodIndex.Contains(badRndIdx));
                alreadyGoodIndex.Add(badRndIdx);
                images[i].setCurrentChildIndex(badRndIdx);
            }

            // Resets the scale to 1 in case an earlier click scaled this tile.
            images[i].transform.DOScale(1, 0.4f).SetEase(Ease.Linear);
            images[i].transform.DOMove(imageOriginalPositions[i], moveTime).SetEase(Ease.Linear);
        }
        
        // Input opens 0.01 s after the moveTime slide-in. The method is called by name, so
        // renaming StartRound breaks this without a compile error.
        Invoke("StartRound", moveTime+ 0.01f);
    }

    private void StartRound()
    {
        canClick = true;
    }

    private void ImageClicked(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.MouseUp && canClick)
        {
            // The answer is judged by the tile's shown child, not by its position;
            // corectImageIndex only decides where the good image is placed.
            if (target.CurrentChildIndex == goodIndex)
            {
                canClick = false;
                Debug.Log("Good click!");
                _goodFXSoundclip.Play();
                RegisterAnswer(target, true);

                target.transform.DOScale(1.3f, 0.3f).SetEase(Ease.Linear);

                int tIndex = System.Array.IndexOf(images, target);

                for (var i = 0; i < images.Length; i++)
                {
                    if (i != tIndex)
                        images[i].gameObject.SetActive(false);
                }

                Instantiate(goodEffect, target.transform.position, Quaternion.identity);
                // A fixed delay, not the effect's own end, paces the move to the next round.
                Invoke("GoodEffectDone", 1.7f);
            }
            else
            {
                Debug.Log("Bad click!");
                _badFXSoundclip.Play();

                RegisterAnswer(target, false);

                target.transform.DOScale(0.001f, 0.5f).SetEase(Ease.Linear);
                target.gameObject.SetActive(false);
                alreadyClicked.Add(target);
            }
        }
    }

    private void GoodEffectDone()
    {
        foreach (var o in images)
            o.transform.DOMove(new Vector3(o.transform.position.x, -10, o.transform.position.z),
                moveTime).SetEase(Ease.Linear);
        // CheckEnd runs after the slide-out time. asked was already counted in DoAsk, so with
        // toAsk 8 the eighth correct answer ends the game.
        Invoke("CheckEnd", moveTime);
    }

    private void CheckEnd()
    {
        if (asked >= toAsk)
        {
            Debug.Log("END GAME GOOD!");
            die();
        }
        else
        {
            DoAsk();
        }
    }
}
