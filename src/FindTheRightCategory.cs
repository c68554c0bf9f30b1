/*
 * Runs a sorting game in which each round shows one item's animal and word from a category, plays
 * the item's voice clip, and asks the player to press that category's button. Start registers the
 * clips as a [category][item] table, shrinks the buttons and moves animalType above and wordType
 * below the view. DoAsk then picks a category and an item pair not asked before, slides both back
 * and opens input when the word tween completes. ButtonClicked removes wrong buttons until the
 * right one is pressed. That press's particle effect calls GoodEffectDone, which counts the round
 * and either ends the game or slides everything out and asks again.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.Common;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;

[Serializable]
public class MultiDimensionalAudioClipArray : MultiDimensionalArray<AudioClip>
{
    /// <summary>
    /// Closed subclass fixing the element type to AudioClip; size goes straight to the base
    /// constructor.
    /// </summary>
    public MultiDimensionalAudioClipArray(int size) : base(size)
    {
        
    }
}

[Serializable]
public class MultiDimensionalSoundClipArray : MultiDimensionalArray<SoundClip>
{
    public MultiDimensionalSoundClipArray(int size) : base(size)
    {
        
    }
}


public class FindTheRightCategory : StarsMainGameScript<int>
{
    /// <summary>
    /// One entry per category; entry i's elements hold that category's item clips and are
    /// registered into _soundClips[i].
    /// </summary>
    public MultiDimensionalAudioClipArray[] _clips;
    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;

    public ParticleSystemCleaner goodEffect;

    public GameObject relistenButton;

    public ObjectSequence animalType;
    public ObjectSequence[] animals;

    public ObjectSequence wordType;
    public ObjectSequence[] words;
    
    /// <summary>
    /// Answer buttons; a button's array index is compared with the category index, so their order
    /// must match the category order used by animalType.
    /// </summary>
    public GameObject[] buttons;
    public float moveTime = 0.6f;

    public int toAsk = 6;
    /// <summary>
    /// Raised only in GoodEffectDone, so it counts correctly answered rounds; with toAsk 6 the
    /// sixth correct click ends the game.
    /// </summary>
    [SerializeField]int asked; 

    bool canClick;
    Randomizer rndAnimalType;

    /// <summary>
    /// Pairs already asked, stored as category_item text such as 2_5, so no pair repeats during one
    /// game.
    /// </summary>
    List<string> usedCombinations = new List<string>();

    int currentAnimalTypeIndex;
    int currentAnimalIndex;

    List<GameObject> alreadyClicked;

    Vector3 originalAnimalPosition;
    Vector3 originalWordPosition;

    #region Sound
    private SoundManager _sManager;
    private SoundClip[][] _soundClips;

    private SoundClip _goodFXSoundclip;
    private SoundClip _badFXSoundclip;

    #endregion

    // Use this for initialization
    void Start()
    {
        SoundManager.reset();
        _sManager = SoundManager.getInstance();

        _goodFXSoundclip    = _sManager.addSound(_goodFXClip, "SFX");
        _badFXSoundclip     = _sManager.addSound(_badFXClip, "SFX");

        _soundClips = new SoundClip[_clips.Length][];

        for (int i = 0; i < _clips.Length; i++)
        {
            // Builds a jagged table where _soundClips[c][a] is the clip for item a of category c,
            // the same indices DoAsk uses.
            _soundClips[i] = _sManager.addSounds(_clips[i].elements,"VOICE").ToArray();
        }
        
        relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;

        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].AddComponent<MouseEventSystem>().MouseEvent += ButtonClicked;
            // A 0.01 s tween to scale 0.01 hides the buttons almost at once; DoAsk scales them
            // back to 1.
            buttons[i].transform.DOScale(0.01f, 0.01f).SetEase(Ease.Linear);
        }

        originalAnimalPosition = animalType.transform.position;
        // Both type sequences start off screen, animalType at y 9 and wordType at y -8, keeping
        // their x and z.
        animalType.transform.position = new Vector3(animalType.transform.position.x,9,animalType.transform.position.z);

        originalWordPosition = wordType.transform.position;
        wordType.transform.position = new Vector3(wordType.transform.position.x,-8, wordType.transform.position.z);

        rndAnimalType = new Randomizer(animalType.children);
        
        DoAsk();
    }

    void DoAsk()
    {
        RegisterQuestion();
        
        alreadyClicked = new List<GameObject>();
        // One category index drives both type sequences and selects which animals and words
        // sequences change below.
        currentAnimalTypeIndex = rndAnimalType.getRandom(false);
        animalType.setCurrentChildIndex(currentAnimalTypeIndex);
        wordType.setCurrentChildIndex(currentAnimalTypeIndex);

        string combination = string.Empty;

        do
        {
            // Redraws the item until its pair is new, so if category 2 already asked item 5,
            // drawing 5 again makes 2_5 and repeats the loop.
            currentAnimalIndex = UnityEngine.Random.Range(0, animals[currentAnimalTypeIndex].children.Length);
            combination = currentAnimalTypeIndex + "_" + currentAnimalIndex;
        } while (usedCombinations.Contains(combination));
        
        usedCombinations.Add(combination);
        Debug.Log("combination: " + combination);
        // Only the current category's animal and word sequences get a new child; the others keep
        // whatever they showed before.
        animals[currentAnimalTypeIndex].setCurrentChildIndex(currentAnimalIndex);
        words[currentAnimalTypeIndex].setCurrentChildIndex(currentAnimalIndex);
        
        for (int i = 0; i < buttons.Length; i++)
        {
            // Buttons hidden by the previous round's clicks are shown again before scaling up.
            if (!buttons[i].gameObject.activeSelf)
            {
                buttons[i].gameObject.SetActive(true);

            }
            
            
            buttons[i].transform.DOScale(1, moveTime).SetEase(Ease.Linear);
        }

        animalType.transform.DOMove(originalAnimalPosition, moveTime).SetEase(Ease.Linear);
        // Sound and input wait for the word tween to end; both tweens last moveTime, so the animal
        // tween ends at the same moment.
        wordType.transform.DOMove(originalWordPosition, moveTime).SetEase(Ease.Linear).OnComplete(() =>
        {
            _soundClips[currentAnimalTypeIndex][currentAnimalIndex].Play();
            canClick = true;
        });
    }

    void ButtonClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.OnPointerDown)
        {
            if (canClick && !alreadyClicked.Contains(target))
            {
                // Pressing button i means category i, so only the button at currentAnimalTypeIndex
                // is right.
                int targetIndex = Array.IndexOf(buttons, target);
                if (targetIndex == currentAnimalTypeIndex)
                {
                    canClick = false;
                    Debug.Log("Good click!");
                    _goodFXSoundclip.Play();
                    RegisterAnswer(targetIndex, true);
                  
                    foreach (var go in buttons)
                    {
                        if (go != target)
                        {
                            // Every other button is hidden, leaving only the chosen one while the
                            // effect plays.
                            go.SetActive(false);
                        }
                    }

                    ParticleSystemCleaner particle =
                        Instantiate(goodEffect, target.transform.position, Quaternion.identity);
                    particle.ParticleSystemDone += GoodEffectDone;
                }
                else
                {
                    Debug.Log("Bad click!");
                    _badFXSoundclip.Play();
                    RegisterAnswer(targetIndex, false);
                    // The wrong button is deactivated and recorded while input stays open for
                    // another try; DoAsk later reactivates it and rescales it to 1.
                    target.transform.DOScale(0.001f, 0.5f).SetEase(Ease.Linear);
                    target.gameObject.SetActive(false);
                    alreadyClicked.Add(target);
                }
            }
        }
    }

    void GoodEffectDone(ParticleSystemEvent target)
    {
        asked ++;
        if (asked >= toAsk)
        {
            Debug.Log("END GAME GOOD!");
            die();
        }
        else
        {
            
            for (int i = 0; i < buttons.Length; i++)
            {
                // Buttons shrink back to 0.01, the hidden size set in Start.
                buttons[i].transform.DOScale(0.01f, moveTime).SetEase(Ease.Linear);
            }
            wordType.transform.DOMove(new Vector3(wordType.transform.position.x,-8,
                                                 wordType.transform.position.z), moveTime).SetEase(Ease.Linear);
            // The next question starts when the animal tween completes; the word tween runs for
            // the same moveTime, so both are off screen by then.
            animalType.transform.DOMove(new Vector3(animalType.transform.position.x,9,
                                               animalType.transform.position.z), moveTime).SetEase(Ease.Linear).OnComplete(DoAsk);
        }
    }

    void DoRelisten(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.OnPointerDown)
        {
            // A replay needs open input and a silent clip, indexed [category][item] as in DoAsk.
            if (canClick && !_sManager.IsPlaying(_soundClips[currentAnimalTypeIndex][currentAnimalIndex]))
            {
                _soundClips[currentAnimalTypeIndex][currentAnimalIndex].Play();
            }
        }
    }
}
