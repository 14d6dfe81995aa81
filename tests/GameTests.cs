/*
 * Plays a fresh Scene in each test through Wait, Click and Answer and checks the game from
 * outside: the walk along the points, typed dialogue, wrong and right answers, the ends of the
 * dialogue and question lists, the window tweens and the audio. Timing asserts count frames of
 * 0.02 s, and Printed captures the log and sound lines written to Console.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in keeps the scene in statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    private readonly Scene scene = new Scene();
    private readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        // The Scene field is built before this runs, so anything printed while it is constructed
        // is not captured; the music line that the Audio test finds is printed on its first frame.
        Console.SetOut(output);
    }

    /// <summary>
    /// 55 frames, a little over the one second each leg takes.
    /// </summary>
    private void Arrive() => scene.Wait(1.1f);

    private void Clicks(int count)
    {
        for (int i = 0; i < count; i++)
        {
            scene.Click();
        }
    }

    /// <summary>
    /// Runs the action and returns what it printed.
    /// </summary>
    private string Printed(Action action)
    {
        var before = output.ToString().Length;
        action();
        // StringWriter only appends, so the text past the old length is exactly what the action
        // wrote.
        return output.ToString().Substring(before);
    }

    private Sprite PointSprite(int index) => scene.points[index].gameObject.GetComponent<SpriteRenderer>().sprite;

    private bool Enabled(int answer) => scene.Answers[answer].gameObject.GetComponent<Button>().interactable;

    [Fact]
    public void GameLoop_WalksThePointsInOrderDoingEachTaskAndOpensTheEndScreen()
    {
        scene.Wait(0.5f);
        // 25 frames of 0.02 s at 3 units a second give 1.5, checked to three decimal places.
        Assert.Equal(1.5f, scene.mover.transform.position.x, 3);
        Assert.NotEqual(0.6198f, scene.mover.transform.localScale.y);
        scene.Wait(0.6f);
        Assert.Equal(scene.points[0].transform.position, scene.mover.transform.position);
        Assert.Equal(new Vector3(0.6198f, 0.6198f, 0), scene.mover.transform.localScale);
        Assert.True(scene.dialogueBox.activeSelf);
        // Each of the three lines takes one click to finish typing and one more to go on; the
        // sixth click ends the dialogue.
        Clicks(6);
        Arrive();
        Assert.Equal(scene.points[1].transform.position, scene.mover.transform.position);
        Assert.True(scene.questionWindow.isActiveWithTween);
        Assert.Equal("point", PointSprite(0).name);
        // Answer 2 is "4", the right answer to the first question.
        scene.Answer(2);
        Arrive();
        Assert.Same(scene.doneSprite, PointSprite(1));
        // The second dialogue has two lines, so it takes four clicks.
        Clicks(4);
        Arrive();
        Assert.False(scene.endScreen.gameObject.activeSelf);
        scene.Answer(3);
        // The end screen is open in the same frame as the last right answer, without waiting.
        Assert.True(scene.endScreen.isActiveWithTween);
    }

    [Fact]
    public void Dialogue_TypesEachLineLightsItsSpeakerAndIgnoresClicksBeforeAndAfter()
    {
        scene.Wait(0.1f);
        // Before the mover reaches a point, the box is closed and neither a click nor a direct
        // NextLine prints anything.
        Assert.Empty(Printed(() =>
        {
            scene.Click();
            scene.dialogue.NextLine();
        }));
        Assert.False(scene.dialogueBox.activeSelf);
        Arrive();
        Assert.Equal("Вожатая", scene.nameText.text);
        Assert.Equal(TextAlignmentOptions.Right, scene.nameText.alignment);
        Assert.Equal("leader", scene.characterPortrait.sprite.name);
        Assert.Equal(Color.white, scene.characterPortrait.color);
        Assert.NotEqual(Color.white, scene.studentPortrait.color);
        var typed = scene.lineText.text;
        scene.Wait(0.12f);
        // Six frames at textSpeed 0.05 add exactly two characters, since 0.12 / 0.05 is 2.4.
        Assert.Equal("Привет! Добро пожаловать в лагерь."[..(typed.Length + 2)], scene.lineText.text);
        scene.Click();
        Assert.Equal("Привет! Добро пожаловать в лагерь.", scene.lineText.text);
        scene.Click();
        Assert.Equal("Школьник", scene.nameText.text);
        Assert.Equal(TextAlignmentOptions.Left, scene.nameText.alignment);
        Assert.Equal(Color.white, scene.studentPortrait.color);
        Assert.NotEqual(Color.white, scene.characterPortrait.color);
        // The next line starts typing in the frame that advanced to it.
        Assert.Equal("З", scene.lineText.text);
        Clicks(3);
        Assert.Equal("Ответишь на вопрос?", scene.lineText.text);
        Assert.Contains("конец диалога", Printed(scene.Click));
        var position = scene.mover.transform.position;
        Assert.Empty(Printed(() => Clicks(3)));
        Assert.Equal("Ответишь на вопрос?", scene.lineText.text);
        Assert.NotEqual(position, scene.mover.transform.position);
    }

    [Fact]
    public void Questions_AWrongPickDisablesOnlyItsButtonAndTheRightOneWalksOn()
    {
        Arrive();
        Clicks(6);
        Arrive();
        // The question is typed into the dialogue line, so only the part shown so far is compared.
        Assert.Equal("Сколько будет 2 + 2?"[..scene.lineText.text.Length], scene.lineText.text);
        Assert.Equal(new[] { "3", "4", "5" }, scene.Answers.Select(a => a.gameObject.GetComponent<TextMeshProUGUI>().text));
        Assert.True(scene.questionWindow.isActiveWithTween);
        Assert.Contains("plays once error", Printed(() => scene.Answer(1)));
        scene.Wait(1);
        Assert.Equal("Попробуй ещё раз.", scene.lineText.text);
        Assert.False(Enabled(0));
        Assert.True(Enabled(1) && Enabled(2));
        Assert.Contains("plays once correct", Printed(() => scene.Answer(2)));
        scene.Wait(0.6f);
        Assert.Equal("Правильно, молодец пионер."[..scene.lineText.text.Length], scene.lineText.text);
        Assert.False(scene.questionWindow.gameObject.activeSelf);
        Assert.NotEqual(scene.points[1].transform.position, scene.mover.transform.position);
    }

    [Fact]
    public void PastTheEndOfTheLists_NoDialogueOrQuestionIsShown()
    {
        scene.Wait(0.1f);
        scene.dialogue.NextDialog();
        scene.dialogue.NextDialog();
        var line = scene.lineText.text;
        Assert.Contains("Все диалоги проиграны", Printed(scene.dialogue.NextDialog));
        Assert.Equal(line, scene.lineText.text);
        scene.questionController.ShowNextQuestion();
        scene.questionController.ShowNextQuestion();
        var answers = scene.Answers.ToArray();
        scene.questionController.ShowNextQuestion();
        // These are the same buttons as before the third call: past the last question, no new
        // answers are built.
        Assert.Equal(answers, scene.Answers);
    }

    [Fact]
    public void Window_OpensInTwoStagesAndDeactivatesWhenItsCloseEnds()
    {
        var window = scene.endScreen;
        window.SetTweenActive(true);
        Assert.True(window.gameObject.activeSelf);
        Assert.Equal(new Vector3(0, 0, 0), window.transform.localScale);
        scene.Wait(0.04f);
        Assert.InRange(window.transform.localScale.x, 0.1f, 0.99f);
        // While the window opens, y is held at a tenth of x, checked to four places.
        Assert.Equal(window.transform.localScale.x / 10, window.transform.localScale.y, 4);
        scene.Wait(0.6f);
        Assert.Equal(new Vector3(1, 1, 0), window.transform.localScale);
        window.SetTweenActive(false);
        Assert.False(window.isActiveWithTween);
        scene.Wait(0.3f);
        // The close lasts longer than 0.3 s, and the object stays active until it ends.
        Assert.True(window.gameObject.activeSelf);
        scene.Wait(0.3f);
        Assert.False(window.gameObject.activeSelf);
    }

    [Fact]
    public void Window_ReopenedOrKilledDuringACloseEndsInTheStateLastAskedFor()
    {
        var window = scene.questionWindow;
        window.SetTweenActive(true, true);
        window.SetTweenActive(false);
        window.SetTweenActive(true);
        scene.Wait(1);
        Assert.True(window.gameObject.activeSelf && window.isActiveWithTween);
        window.SetTweenActive(false);
        // Killing the close tween still deactivates the window at once.
        window.KillTween();
        Assert.False(window.gameObject.activeSelf);
        // A second argument of true reaches full scale at once, with no frames run.
        window.SetTweenActive(true, true);
        Assert.True(window.gameObject.activeSelf);
        Assert.Equal(new Vector3(1, 1, 0), window.transform.localScale);
    }

    [Fact]
    public void Audio_PlaysTheMusicOnStartAndEffectsAsOneShots()
    {
        scene.Click();
        Assert.Same(scene.audio, AudioManager.i);
        Assert.Contains("Music plays music", output.ToString());
        Assert.Contains("Effects plays once error", Printed(() => AudioManager.i.PlayClip(scene.audio.error)));
    }
}
