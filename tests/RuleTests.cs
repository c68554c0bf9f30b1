/*
 * Checks single helpers and game rules on objects built directly in the UnityEngine stubs,
 * advancing time with EngineLoop.Run, which rounds seconds to frames of 1/60 s. Score lines are
 * read from the console, which the constructor captures afresh for every test. Scorer opens the
 * protected question and answer registration of StarsMainGameScript, so that a raw score can be
 * driven without a game scene.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using Xunit;

/// <summary>
/// The helpers, and the rules that the games rest on: stars, raw score, Randomizer and SoundManager.
/// </summary>
public class RuleTests
{
    private readonly StringWriter output = new StringWriter();

    public RuleTests()
    {
        Console.SetOut(output);
    }

    [Fact]
    public void ButtonShrinksAndComesBackAndIgnoresASecondClickMeanwhile()
    {
        GameObject button = new GameObject("button");
        button.AddComponent<ButtonClickAnim>();
        // 0.1 s is 6 frames, so Start has run before the first click.
        EngineLoop.Run(0.1f);
        button.SendMessage("OnMouseDown");
        // 0.05 s is 3 frames, and in the middle of the animation the scale is 0.7.
        EngineLoop.Run(0.05f);
        Assert.Equal(0.7f, button.transform.localScale.x);
        button.SendMessage("OnMouseDown");
        // 0.07 s rounds to 4 frames, so 7 frames after the first click the scale is back to 1, and
        // the second click, taken in the middle of the animation, changed nothing.
        EngineLoop.Run(0.07f);
        Assert.Equal(1f, button.transform.localScale.x);
        // A click taken meanwhile would restore the scale early, in the middle of this one.
        button.SendMessage("OnMouseDown");
        EngineLoop.Run(0.07f);
        Assert.Equal(0.7f, button.transform.localScale.x);
    }

    [Fact]
    public void SetColorWithChildrenColoursInactiveChildrenToo()
    {
        SpriteRenderer parent = new GameObject("parent").AddComponent<SpriteRenderer>();
        SpriteRenderer child = new GameObject("child").AddComponent<SpriteRenderer>();
        child.transform.parent = parent.transform;
        // The child is inactive, so only a search that includes inactive objects can reach it with
        // the colour.
        child.gameObject.SetActive(false);
        parent.SetColorWithChildren(new Color(1, 0, 0, 1));
        Assert.Equal(1f, parent.color.r);
        Assert.Equal(1f, child.color.r);
    }

    [Fact]
    public void GetOrAddComponentReturnsTheExistingOne()
    {
        GameObject go = new GameObject("go");
        MouseEventSystem existing = go.AddComponent<MouseEventSystem>();
        Assert.Same(existing, go.GetOrAddComponent<MouseEventSystem>());
        // Single shows that no second component was added.
        Assert.Single(go.GetComponentsInChildren<MouseEventSystem>(true));
    }

    [Theory]
    [InlineData(16, 0)]
    [InlineData(17, 50)]
    [InlineData(49, 50)]
    [InlineData(50, 75)]
    [InlineData(82, 75)]
    [InlineData(83, 100)]
    public void StarsChangeAtTheirBounds(int score, int stars)
    {
        // Each bound is tested on both sides: 16 gives 0 and 17 gives 50, 49 gives 50 and 50 gives
        // 75, 82 gives 75 and 83 gives 100.
        Assert.Equal(stars, new FiseScoreGetter().GetScore(score));
    }

    [Fact]
    public void RawScoreCountsFirstAnswersOnly()
    {
        Scorer scorer = new GameObject("game").AddComponent<Scorer>();
        // Only the first answer of each question counts, which is two right out of three here, so
        // 200 / 3 = 66, inside the 50 to 82 band that gives 75 stars.
        scorer.Question(false, true);
        scorer.Question(true, false);
        scorer.Question(true);
        scorer.End();
        Assert.Contains("Score: 66, stars: 75", output.ToString());
    }

    [Fact]
    public void RandomizerDrawsFromMinToMaxBothIncluded()
    {
        Randomizer range = new Randomizer(21, 32);
        // 1000 draws must cover exactly the 12 values from 21 to 32, so both ends are drawn.
        Assert.Equal(Enumerable.Range(21, 12), Enumerable.Range(0, 1000).Select(i => range.getRandom()).Distinct().OrderBy(v => v));
        // Built from an array, it draws indices of that array, here 0 to 3 for four elements.
        Randomizer indices = new Randomizer(new int[4]);
        Assert.Equal(Enumerable.Range(0, 4), Enumerable.Range(0, 500).Select(i => indices.getRandom()).Distinct().OrderBy(v => v));
    }

    [Fact]
    public void NoRepeatGivesEveryValueOnceACycleAndStartsAgainByItselfOrAtReset()
    {
        Randomizer randomizer = new Randomizer(0, 5, true);
        for (int cycle = 0; cycle < 20; cycle++)
        {
            // Every run of 6 draws is a permutation of 0 to 5, so a new cycle begins after each
            // sixth draw.
            Assert.Equal(Enumerable.Range(0, 6), Enumerable.Range(0, 6).Select(i => randomizer.getRandom()).OrderBy(v => v));
        }
        for (int cycle = 0; cycle < 20; cycle++)
        {
            randomizer.getRandom();
            // A Reset after one draw must start a full new cycle rather than finish the five
            // values left.
            randomizer.randomRule.Reset();
            Assert.Equal(Enumerable.Range(0, 6), Enumerable.Range(0, 6).Select(i => randomizer.getRandom()).OrderBy(v => v));
        }
    }

    [Fact]
    public void GetRandomFalseNeverRepeatsTheDrawJustBeforeUnlessOnlyOneValueExists()
    {
        foreach (Randomizer randomizer in new[] { new Randomizer(0, 1), new Randomizer(0, 2, true) })
        {
            int[] draws = Enumerable.Range(0, 300).Select(i => randomizer.getRandom(false)).ToArray();
            // No draw may equal the one before it. With (0, 1) this forces strict alternation, and
            // with no-repeat over three values it must also hold where one cycle meets the next.
            Assert.DoesNotContain(Enumerable.Range(1, 299), i => draws[i] == draws[i - 1]);
        }
        Randomizer single = new Randomizer(7, 7, true);
        // With a single value a repeat can't be avoided, so 7 comes twice.
        Assert.Equal(new[] { 7, 7 }, new[] { single.getRandom(false), single.getRandom(false) });
    }

    [Fact]
    public void SoundCompleteFiresOnceAtTheEndButNotAfterStopOrACut()
    {
        SoundManager.reset();
        SoundManager manager = SoundManager.getInstance();
        // 44100 samples at 44100 Hz make 1 s, and sfx below, at 22050 samples, lasts 0.5 s.
        SoundClip voice = manager.addSound(AudioClip.Create("voice", 44100, 1, 44100, false), "VOICE");
        SoundClip other = manager.addSound(AudioClip.Create("other", 44100, 1, 44100, false), "VOICE");
        SoundClip sfx = manager.addSound(AudioClip.Create("sfx", 22050, 1, 44100, false), "SFX");
        int[] completed = new int[4];

        voice.Play().SoundComplete += sound => completed[0]++;
        sfx.Play().SoundComplete += sound => completed[1]++;
        // At 0.75 s sfx has ended and fired once, and voice is still playing.
        EngineLoop.Run(0.75f);
        Assert.True(manager.IsPlaying(voice));
        Assert.False(manager.IsPlaying(other));
        Assert.Equal(new[] { 0, 1, 0, 0 }, completed);
        // By 2.75 s voice has also ended and fired once.
        EngineLoop.Run(2);
        Assert.False(manager.IsPlaying(voice));
        Assert.Equal(new[] { 1, 1, 0, 0 }, completed);

        voice.Play().SoundComplete += sound => completed[2]++;
        // other shares voice's VOICE tag, so starting it must cut voice without firing voice's
        // handler, and other then fires its own handler when it ends.
        other.Play().SoundComplete += sound => completed[3]++;
        EngineLoop.Run(2);
        Assert.Equal(new[] { 1, 1, 0, 1 }, completed);

        voice.Play().SoundComplete += sound => completed[2]++;
        // StopAll ends voice early, and its handler must not fire.
        manager.StopAll();
        EngineLoop.Run(2);
        Assert.False(manager.IsPlaying(voice));
        Assert.Equal(new[] { 1, 1, 0, 1 }, completed);
    }

    /// <summary>
    /// die() ends the game, after which RawScoreCountsFirstAnswersOnly expects the score and stars
    /// line on the console.
    /// </summary>
    private class Scorer : StarsMainGameScript<int>
    {
        public void Question(params bool[] answers)
        {
            RegisterQuestion();
            foreach (bool correct in answers)
            {
                // Every answer is registered with the value 0 and only its correctness, and only
                // the first answer of each question counts toward the score.
                RegisterAnswer(0, correct);
            }
        }

        public void End()
        {
            die();
        }
    }
}
