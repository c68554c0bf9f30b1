/*
 * Plays each game through the UnityEngine stubs from its scene to its end, and checks what the
 * chapter screen starts, reading the outcomes from what scene objects show and from the captured
 * console. The game tests go through Play, which clicks objects by name with Scenes.Click between
 * runs of EngineLoop.Run. Each isRight predicate judges a candidate from the child index that an
 * ObjectSequence shows (Shown) or from the last voice clip printed (Spoken). xUnit builds the
 * class anew for every test, so each test starts with a new output buffer and a new ActionList,
 * while the active scene stays static state.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using EduUtils.Interface;
using EduUtils.Interface.Navigation;
using EduUtils.Visual;
using Xunit;

// The engine stand-in holds one scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each game played from the example's scene to its end, and the chapter screen.
/// </summary>
public class GameTests
{
    private readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        Console.SetOut(output);
        InterfacePlayList.ActionList = new ActionList();
    }

    /// <summary>
    /// The right button shows twice the sentence's index, so sentence 1 needs the button that shows
    /// child 2.
    /// </summary>
    [Fact] public void BakerSellsbread() { Play("BakerSellsbread", Names("buttons", 2), n => Shown(n) == 2 * Shown("sentence"), 6); }
    [Fact] public void BandCelebrityPopular() { Play("BandCelebrityPopular", Names("images", 3), n => Shown(n) == Shown("sentence"), 6); }
    [Fact] public void ChooseCorrectImage() { Play("ChooseCorrectImage", Names("images", 3), n => Shown(n) >= 21, 8); }
    [Fact] public void ChooseTheRightImage() { Play("ChooseTheRightImage", Names("images", 3), n => Shown(n) % 3 == 0, 6); }
    [Fact] public void ChooseTheRightImageAgain() { Play("ChooseTheRightImageAgain", Names("images", 2), n => Shown(n) % 2 == 0, 6); }
    [Fact] public void ChooseTheRightImgae() { Play("ChooseTheRightImgae", Names("images", 4), n => Shown(n) == Shown("sentence"), 6); }
    [Fact] public void ChooseTheRightOneFromThree() { Play("ChooseTheRightOneFromThree", Names("images", 3), n => Shown(n) == 3 * Shown("sentence"), 6); }
    [Fact] public void ChooseTheRightWord() { Play("ChooseTheRightWord", Names("words", 2), n => Shown(n) == Shown("sentence"), 6); }
    [Fact] public void ChooseTheRightWordAgain() { Play("ChooseTheRightWordAgain", Names("images", 3), n => Shown(n) == Shown("sentence"), 6); }
    [Fact] public void CompleteTheMissingWord() { Play("CompleteTheMissingWord", Names("buttons", 2), n => Shown(n) == Shown("sentence"), 6); }
    [Fact] public void CompleteTheSentencesByImages() { Play("CompleteTheSentencesByImages", Names("images", 3), n => Shown(n) == 3 * Shown("sentence"), 6); }
    /// <summary>
    /// Here the right button is picked by its own index and not by what it shows, so with
    /// animalType showing child 2, buttons[2] is right.
    /// </summary>
    [Fact] public void FindTheRightCategory() { Play("FindTheRightCategory", Names("buttons", 3), n => n == "buttons[" + Shown("animalType") + "]", 6); }
    [Fact] public void GuessWordFromRandomLetters() { Play("GuessWordFromRandomLetters", Names("images", 3), n => Shown(n) % 2 == 0, 6); }
    [Fact] public void IsItTrueOrFalse() { Play("IsItTrueOrFalse", TrueFalse, EvenIsTrue, 6); }
    /// <summary>
    /// goodButton is right when the last clip spoken has the index of the child that image shows,
    /// and badButton is right otherwise.
    /// </summary>
    [Fact] public void IsItTrueOrFalseAgain() { Play("IsItTrueOrFalseAgain", TrueFalse, n => n == (Spoken() == Shown("image") ? "goodButton" : "badButton"), 6); }
    [Fact] public void IsItTrueOrFalseWithWords() { Play("IsItTrueOrFalseWithWords", TrueFalse, EvenIsTrue, 6); }
    /// <summary>
    /// There are sixteen candidates and twelve questions: an image is right when it shows the
    /// spoken clip's index, and an instrument is right when its own index equals that index.
    /// </summary>
    [Fact] public void MacthFaceWithInstrument() { Play("MacthFaceWithInstrument", Names("images", 8).Concat(Names("instruments", 8)).ToArray(), n => n.StartsWith("images") ? Shown(n) == Spoken() : n == "instruments[" + Spoken() + "]", 12); }
    [Fact] public void ReadAndChooseMissingWord() { Play("ReadAndChooseMissingWord", Names("buttons", 2), n => Shown(n) == 2 * Shown("sentence"), 6); }
    /// <summary>
    /// A fixed table maps the sentence shown to the right image, so sentence 0 needs the image that
    /// shows child 2, and sentence 3 needs child 1.
    /// </summary>
    [Fact] public void RightOptionWithMultipleNames() { Play("RightOptionWithMultipleNames", Names("images", 3), n => Shown(n) == new[] { 2, 0, 5, 1, 3, 4 }[Shown("sentence")], 6); }
    [Fact] public void RightWordForImage() { Play("RightWordForImage", Names("images", 3), n => Shown(n) == Shown("sentence"), 6); }
    [Fact] public void TrueOrFalseYetAgain() { Play("TrueOrFalseYetAgain", TrueFalse, EvenIsTrue, 6); }
    [Fact] public void WhichIsTheRightWord() { Play("WhichIsTheRightWord", Names("images", 3), n => Shown(n) == Shown("sentence"), 6); }
    [Fact] public void WhoWantsToBeAnAstronaut() { Play("WhoWantsToBeAnAstronaut", Names("images", 3), n => Shown(n) == 2 * Shown("sentence"), 6); }
    [Fact] public void WordWithPictureMatch() { Play("WordWithPictureMatch", Names("images", 3), n => Shown(n) == Spoken(), 6); }

    [Fact]
    public void ChapterScreenStartsTheChosenGameOrVideo()
    {
        // Choosing cap1e2 and then play must start a game, whose image, name and current action
        // are all set before the Intro scene loads.
        StartChapterScreen("cap1e2", "playButton");
        Assert.Equal("c1i2", LoadHelper.image);
        Assert.Equal("cap1e2", LoadHelper.selectedGameName);
        Assert.Equal("cap1e2", InterfacePlayList.ActionList.currentChapter.currentAction);
        Assert.Equal("Intro", SceneManager.GetActiveScene().name);

        // cap1e1 is a video, played in the VideoPlayer scene, which returns to the chapter screen
        // afterwards.
        StartChapterScreen("cap1e1", "playButton");
        Assert.Equal("cap1e1.mp4", MovieConfig.Current.movie);
        Assert.Equal("Interface_Capitol", MovieConfig.Current.sceneAfter);
        Assert.Equal("VideoPlayer", SceneManager.GetActiveScene().name);

        // wordPantry starts its video with one click and no playButton, and skipping it leads back
        // to the chapter screen.
        StartChapterScreen("wordPantry");
        Assert.Equal("cap1part3.mp4", MovieConfig.Current.movie);
        Assert.Equal("Interface_Capitol", MovieConfig.Current.sceneOnSkip);
        Assert.Equal("VideoPlayer", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ChapterScreenStartsOnTheRememberedElementOfTheCurrentChapter()
    {
        InterfacePlayList.ActionList = new ActionList();
        // With nothing chosen yet, play alone starts the chapter's first element, the cap1e1
        // video.
        StartChapterScreen("playButton");
        Assert.Equal("cap1e1.mp4", MovieConfig.Current.movie);

        StartChapterScreen("cap1e3", "playButton");
        // A fresh screen that gets only a play click starts cap1e3, which was chosen on the screen
        // before.
        StartChapterScreen("playButton");
        Assert.Equal("Intro", SceneManager.GetActiveScene().name);
        Assert.Equal("c1i3", LoadHelper.image);

        // In chapter index 1 the same cap1e2 button starts cap2e1.mp4, so what a button starts
        // depends on the current chapter.
        InterfacePlayList.ActionList.currentChapterIndex = 1;
        StartChapterScreen("cap1e2", "playButton");
        Assert.Equal("cap2e1.mp4", MovieConfig.Current.movie);
    }

    /// <summary>
    /// Play recognises the true/false games by this array's reference, not by its contents, so
    /// those tests must pass this very field.
    /// </summary>
    private static readonly string[] TrueFalse = { "goodButton", "badButton" };

    /// <summary>
    /// The true/false games' right button when the answers are true for the even children.
    /// </summary>
    private static bool EvenIsTrue(string name)
    {
        // For example, an image showing child 4 makes goodButton right, and one showing child 3
        // makes badButton right.
        return name == (Shown("image") % 2 == 0 ? "goodButton" : "badButton");
    }

    private static string[] Names(string field, int count)
    {
        // For example, Names("images", 3) gives images[0], images[1] and images[2].
        return Enumerable.Range(0, count).Select(i => field + "[" + i + "]").ToArray();
    }

    private static int Shown(string name)
    {
        // The object must be active, or Find returns null and this line throws.
        return GameObject.Find(name).GetComponent<ObjectSequence>().CurrentChildIndex;
    }

    /// <summary>
    /// The index of the voice clip played last.
    /// </summary>
    private int Spoken()
    {
        // Takes the N of the last "sound: _clips[N]" that AudioSource.Play printed, and throws
        // when no such clip has played yet.
        return int.Parse(Regex.Matches(output.ToString(), @"sound: _clips\[(\d+)\]").Last().Groups[1].Value);
    }

    /// <summary>
    /// Plays a game: in the first round one wrong answer first, then the right ones, round after round,
    /// to the end; every play here scores questions - 1 first answers right, which earns 100 stars.
    /// </summary>
    private void Play(string game, string[] candidates, Func<string, bool> isRight, int questions)
    {
        Scenes.Load(game);
        // Run(5) plays 300 frames before the first click.
        EngineLoop.Run(5);
        // First throws when no present candidate is wrong, so every game must offer a wrong answer
        // at its start.
        string wrong = candidates.First(c => GameObject.Find(c) != null && !isRight(c));
        Assert.True(Scenes.Click(wrong));
        EngineLoop.Run(5);
        if (candidates == TrueFalse)
        {
            // The text after the first "Bad click!" must hold a played clip. If that text is
            // absent, Split returns one piece and [1] throws.
            Assert.Contains("sound: _clips", output.ToString().Split("Bad click!")[1]);
        }
        else
        {
            // In the other games a wrong choice must no longer be found, which means it has been
            // destroyed or made inactive.
            Assert.Null(GameObject.Find(wrong));
        }
        // At most 2 * questions rounds run, stopping once the scene is no longer the game's. Each
        // round's right candidates are listed before any click, so every one of them must still
        // accept its click.
        for (int round = 0; round < 2 * questions && SceneManager.GetActiveScene().name == game; round++)
        {
            foreach (string right in candidates.Where(c => GameObject.Find(c) != null && isRight(c)).ToList())
            {
                Assert.True(Scenes.Click(right));
                EngineLoop.Run(5);
            }
        }
        Assert.Contains("END GAME GOOD!", output.ToString());
        // The integer arithmetic runs before the concatenation: 6 questions give 500 / 6 = 83, 8
        // give 87 and 12 give 91, all at or above the 83 that FiseScoreGetter turns into 100
        // stars.
        Assert.Contains("Score: " + 100 * (questions - 1) / questions + ", stars: 100", output.ToString());
        Assert.Equal("Interface_Capitol", SceneManager.GetActiveScene().name);
    }

    private static void StartChapterScreen(params string[] clicks)
    {
        // Every call loads the chapter screen anew and gives it 300 frames, then clicks the names
        // in order, each of which must be accepted.
        Scenes.Load("InterfaceCapHandler");
        EngineLoop.Run(5);
        foreach (string click in clicks)
        {
            Assert.True(Scenes.Click(click));
        }
    }
}
