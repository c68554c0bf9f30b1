/*
 * Builds a game's scene in code instead of from a scene file. A table maps each script's class
 * name to a builder that adds the script to a fresh object and fills its fields with generated
 * objects, sequences and one-second clips. Load runs that builder, then fills the clip, effect and
 * button fields left over by reflection. Click and State then drive and read the built objects by
 * the names given here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using EduUtils.Common;
using EduUtils.Interface;
using EduUtils.Visual;

/// <summary>
/// The host's part that the Unity player does from a scene file: it builds each script's objects, fills
/// its fields and passes on clicks. Objects are named by their field path.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Keyed by the script's class name, which is also the scene name Load passes to SceneManager;
    /// ToDictionary throws if a class appears twice. Builders set what each game reads:
    /// IsItTrueOrFalse gets true answers for questions 0, 2 and 4, WhoWantsToBeAnAstronaut gets
    /// good index 4 and bad index 5 for sentence 2 among its 12 images, and
    /// CompleteTheSentencesByImages starts with its correct words hidden.
    /// </summary>
    private static readonly Dictionary<string, Func<GameObject, MonoBehaviour>> scenes = new[]
    {
        Scene<BakerSellsbread>(g => { g.sentence = Seq("sentence", 6, 2); g.buttonParents = Objs("buttonParents", 2); g.buttons = Seqs("buttons", 2, 12, g.buttonParents); g._clips = Clips(6); }),
        Scene<BandCelebrityPopular>(g => { g.sentence = Seq("sentence", 6); g.images = Seqs("images", 3, 6); g._clips = Clips(6); }),
        Scene<ChooseCorrectImage>(g => { g.images = Seqs("images", 3, 33); }),
        Scene<ChooseTheRightImage>(g => { g.images = Seqs("images", 3, 27); g._clips = Clips(9); }),
        Scene<ChooseTheRightImageAgain>(g => { g.images = Seqs("images", 2, 14); g._clips = Clips(7); }),
        Scene<ChooseTheRightImgae>(g => { g.sentence = Seq("sentence", 6); g.images = Seqs("images", 4, 6); g._clips = Clips(6); }),
        Scene<ChooseTheRightOneFromThree>(g => { g.sentence = Seq("sentence", 6); g.images = Seqs("images", 3, 18); g._clips = Clips(6); }),
        Scene<ChooseTheRightWord>(g => { g.sentence = Seq("sentence", 6); g.sentenceCadre = Objs("sentenceCadre", 6); g.wordParents = Objs("wordParents", 2); g.words = Seqs("words", 2, 6, g.wordParents); g.wordCadre = Objs("wordCadre", 2, g.wordParents); g.correctWordPositions = new Vector3[6]; g._clips = Clips(6); }),
        Scene<ChooseTheRightWordAgain>(g => { g.sentence = Seq("sentence", 6); g.images = Seqs("images", 3, 6); g._clips = Clips(6); }),
        Scene<CompleteTheMissingWord>(g => { g.sentence = Seq("sentence", 6, 2); g.buttonParents = Objs("buttonParents", 2); g.buttons = Seqs("buttons", 2, 6, g.buttonParents); g._clips = Clips(6); }),
        Scene<CompleteTheSentencesByImages>(g => { g.sentence = Seq("sentence", 6); g.images = Seqs("images", 3, 18); g.sentenceBoxes = Objs("sentenceBoxes", 6); g.sentenceCorrectWords = Objs("sentenceCorrectWords", 6); Array.ForEach(g.sentenceCorrectWords, o => o.SetActive(false)); g._clips = Clips(6); }),
        Scene<FindTheRightCategory>(g => { g.animalType = Seq("animalType", 3); g.wordType = Seq("wordType", 3); g.animals = Seqs("animals", 3, 6); g.words = Seqs("words", 3, 6); g.buttons = Objs("buttons", 3); g._clips = Enumerable.Range(0, 3).Select(i => new MultiDimensionalAudioClipArray(0) { elements = Clips(6, "_clips[" + i + "]") }).ToArray(); }),
        Scene<GuessWordFromRandomLetters>(g => { g.images = Seqs("images", 3, 10, null, "cat cup dog egg sun hat fish frog bird bear".Split(' ')); g.letters = Seqs("letters", 5, 26, null, "abcdefghijklmnopqrstuvwxyz".Select(c => c.ToString()).ToArray()); g._clips = Clips(5); }),
        Scene<IsItTrueOrFalse>(g => { g.image = Seq("image", 6); g.correctAnswers = Enumerable.Range(0, 6).Select(i => new IsItTrueOrFalse.CorrectAnswers { trueOrFalse = i % 2 == 0 }).ToArray(); g._clips = Clips(6); }),
        Scene<IsItTrueOrFalseAgain>(g => { g.image = Seq("image", 6); g.correctAnswers = Enumerable.Range(0, 6).Select(i => new IsItTrueOrFalseAgain.CorrectAnswers { trueOrFalse = i % 2 == 0 }).ToArray(); g._clips = Clips(6); }),
        Scene<IsItTrueOrFalseWithWords>(g => { g.image = Seq("image", 6); g.correctAnswers = Enumerable.Range(0, 6).Select(i => new IsItTrueOrFalseWithWords.CorrectAnswers { trueOrFalse = i % 2 == 0 }).ToArray(); g._clips = Clips(6); }),
        Scene<MacthFaceWithInstrument>(g => { g.images = Seqs("images", 8, 8); g.instruments = Objs("instruments", 8); g._clips = Clips(8); }),
        Scene<ReadAndChooseMissingWord>(g => { g.sentence = Seq("sentence", 6, 2); g.buttonParents = Objs("buttonParents", 2); g.buttons = Seqs("buttons", 2, 12, g.buttonParents); g._clips = Clips(6); }),
        Scene<RightOptionWithMultipleNames>(g => { g.sentence = Seq("sentence", 6); g.images = Seqs("images", 3, 6); g.correctImageIndexes = new[] { 2, 0, 5, 1, 3, 4 }; g._clips = Clips(6); }),
        Scene<RightWordForImage>(g => { g.sentence = Seq("sentence", 6); g.images = Seqs("images", 3, 6); g._clips = Clips(6); }),
        Scene<TrueOrFalseYetAgain>(g => { g.image = Seq("image", 6); g.correctAnswers = Enumerable.Range(0, 6).Select(i => new TrueOrFalseYetAgain.CorrectAnswers { isItTrue = i % 2 == 0 }).ToArray(); g._clips = Clips(6); }),
        Scene<WhichIsTheRightWord>(g => { g.sentence = Seq("sentence", 6); g.imageParents = Objs("imageParents", 3); g.images = Seqs("images", 3, 6, g.imageParents); g.cadre = Seqs("cadre", 3, 2, g.imageParents); g._clips = Clips(6); }),
        Scene<WhoWantsToBeAnAstronaut>(g => { g.sentence = Seq("sentence", 6); g.sentenceImage = Seq("sentenceImage", 6); g.images = Seqs("images", 3, 12); g.goodAndBadIndexes = Enumerable.Range(0, 6).Select(s => new WhoWantsToBeAnAstronaut.GoodAndBadIndexes { goodIndex = 2 * s, badIndex = 2 * s + 1 }).ToArray(); g._clips = Clips(6); }),
        Scene<WordWithPictureMatch>(g => { g.images = Seqs("images", 3, 6); g._clips = Clips(6); }),
        Scene<InterfaceCapHandler>(g => { g.capitols = new[] { Capitol("cap1"), Capitol("cap2") }; }),
    }.ToDictionary(scene => scene.Key, scene => scene.Value);

    /// <summary>
    /// The class names in the table, the only names Load accepts.
    /// </summary>
    public static IEnumerable<string> Names
    {
        get { return scenes.Keys; }
    }

    /// <summary>
    /// Loads the scene of that name and builds it: its objects, the script and its fields.
    /// </summary>
    public static MonoBehaviour Load(string name)
    {
        SceneManager.LoadScene(name);
        // A name missing from the table throws KeyNotFoundException here; the builder gets a new
        // root object named after the scene to carry the script.
        MonoBehaviour script = scenes[name](new GameObject(name));
        // GetFields lists public fields only, inherited ones included; this pass runs after the
        // builder, so it fills what the builders leave unset.
        foreach (FieldInfo field in script.GetType().GetFields())
        {
            if (field.Name == "_goodFXClip" || field.Name == "_badFXClip")
            {
                // Each gets a one-second clip named after its field, see Clip.
                field.SetValue(script, Clip(field.Name));
            }
            else if (field.Name == "goodEffect")
            {
                // Kept under an inactive object, so that only its clones run.
                GameObject prefabs = new GameObject("Prefabs");
                prefabs.SetActive(false);
                GameObject effect = Obj("goodEffect", prefabs.transform);
                // ParticleSystemCleaner reads the duration of a ParticleSystem on its own object
                // when it starts, so the object carries both; the field gets the cleaner, not the
                // object.
                effect.AddComponent<ParticleSystem>();
                field.SetValue(script, effect.AddComponent<ParticleSystemCleaner>());
            }
            else if (field.FieldType == typeof(GameObject) && field.GetValue(script) == null)
            {
                // A GameObject field the builder left null, such as a play button, becomes a root
                // object named after the field and carries ButtonClickAnim, so Click can reach it
                // by that name.
                GameObject button = Obj(field.Name);
                button.AddComponent<ButtonClickAnim>();
                field.SetValue(script, button);
            }
        }
        return script;
    }

    /// <summary>
    /// Sends a click to the active object of that name; false when there is none.
    /// </summary>
    public static bool Click(string name)
    {
        // GameObject.Find only sees active objects, so a hidden image or button counts as absent
        // and the call returns false.
        GameObject target = GameObject.Find(name);
        if (target == null)
        {
            return false;
        }
        // The three messages follow the order of a real click; SendMessage reaches each script on
        // the object that has a method of that name, so MouseEventSystem raises Down, Up and
        // UpAsButton in turn, and CapitolInterface acts on Down.
        target.SendMessage("OnMouseDown");
        target.SendMessage("OnMouseUp");
        target.SendMessage("OnMouseUpAsButton");
        return true;
    }

    /// <summary>
    /// The child each sequence of the script's fields shows, and which of its objects are hidden.
    /// </summary>
    public static IEnumerable<string> State(MonoBehaviour script)
    {
        // Reports only what fields hold directly or in a one-level array; children of a sequence,
        // such as the nested ones from Seq, are not listed unless a field holds them.
        foreach (FieldInfo field in script.GetType().GetFields())
        {
            object value = field.GetValue(script);
            // A non-array value is wrapped as a one-item array; null and other types match neither
            // branch and print nothing.
            foreach (object item in value is Array ? ((Array)value).Cast<object>() : new[] { value })
            {
                if (item is ObjectSequence sequence)
                {
                    // Gives lines such as "images[1]: 0", or "images[1]: 0 hidden" when it or a
                    // parent is inactive; a fresh sequence reports 0, since Seq never calls
                    // setCurrentChildIndex.
                    yield return sequence.name + ": " + sequence.CurrentChildIndex + (sequence.gameObject.activeInHierarchy ? "" : " hidden");
                }
                else if (item is GameObject obj && !obj.activeInHierarchy)
                {
                    // Active GameObjects print nothing, so a line appears only for hidden ones.
                    yield return obj.name + " hidden";
                }
            }
        }
    }

    /// <summary>
    /// Pairs the class name with a builder; AddComponent already runs the script's Awake before
    /// build fills its fields, so only Start and later see them.
    /// </summary>
    private static KeyValuePair<string, Func<GameObject, MonoBehaviour>> Scene<T>(Action<T> build) where T : MonoBehaviour
    {
        return new KeyValuePair<string, Func<GameObject, MonoBehaviour>>(typeof(T).Name, host =>
        {
            T script = host.AddComponent<T>();
            build(script);
            return script;
        });
    }

    private static GameObject Obj(string name, Transform parent = null)
    {
        GameObject obj = new GameObject(name);
        // A null parent leaves the object at the root of the scene.
        obj.transform.parent = parent;
        return obj;
    }

    private static GameObject[] Objs(string name, int count, GameObject[] parents = null)
    {
        // Object i goes under parents[i], so parents needs at least count entries;
        // Objs("wordCadre", 2, g.wordParents) puts wordCadre[0] under wordParents[0] and
        // wordCadre[1] under wordParents[1].
        return Enumerable.Range(0, count).Select(i => Obj(name + "[" + i + "]", parents == null ? null : parents[i].transform)).ToArray();
    }

    /// <summary>
    /// A sequence of n children, named by their index or by childNames; each child holds a sequence of
    /// nested children when nested is more than 0.
    /// </summary>
    private static ObjectSequence Seq(string name, int n, int nested = 0, Transform parent = null, string[] childNames = null)
    {
        ObjectSequence sequence = Obj(name, parent).AddComponent<ObjectSequence>();
        // Seq("sentence", 6, 2) gives sentence with children 0 to 5, each a sequence of children 0
        // and 1; childNames needs n entries and is used only when nested is 0. Every child starts
        // active.
        sequence.children = Enumerable.Range(0, n).Select(i => nested > 0
            ? Seq(i.ToString(), nested, 0, sequence.transform).gameObject
            : Obj(childNames == null ? i.ToString() : childNames[i], sequence.transform)).ToArray();
        return sequence;
    }

    private static ObjectSequence[] Seqs(string name, int count, int n, GameObject[] parents = null, string[] childNames = null)
    {
        // All sequences share the same childNames, so in GuessWordFromRandomLetters each of
        // images[0] to images[2] has ten children named cat to bear.
        return Enumerable.Range(0, count).Select(i => Seq(name + "[" + i + "]", n, 0, parents == null ? null : parents[i].transform, childNames)).ToArray();
    }

    private static AudioClip Clip(string name)
    {
        // 44100 samples of one channel at 44100 samples per second give a one-second mono clip,
        // created without streaming.
        return AudioClip.Create(name, 44100, 1, 44100, false);
    }

    private static AudioClip[] Clips(int count, string name = "_clips")
    {
        // The default name matches the _clips field, giving _clips[0], _clips[1] and so on;
        // FindTheRightCategory passes _clips[i] for each row, giving names such as _clips[2][5].
        return Enumerable.Range(0, count).Select(i => Clip(name + "[" + i + "]")).ToArray();
    }

    /// <summary>
    /// A chapter holding its elements: the first a video, the others games.
    /// </summary>
    private static GameObject Capitol(string name)
    {
        GameObject chapter = Obj(name);
        for (int i = 1; i <= 3; i++)
        {
            // For cap1 this makes cap1e1 as a VIDEO and cap1e2 and cap1e3 as GAME;
            // CapitolInterface finds these Elements under the chapter, matches the chapter's
            // currentAction against their names and otherwise takes the first one.
            Obj(name + "e" + i, chapter.transform).AddComponent<Element>().type = i == 1 ? Element.ElementType.VIDEO : Element.ElementType.GAME;
        }
        return chapter;
    }
}
