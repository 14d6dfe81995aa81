/*
 * Builds the playable scene in code. It clears the engine's static lists, creates each GameObject
 * and component through Add, and fills their private serialized fields by reflection with Set.
 * Only then does it call Engine.Load, so every Awake sees its fields already wired. Callers drive
 * the scene only through Wait, Click and Answer, each of which runs whole frames of FrameLength,
 * and they read hidden state through Get.
 */
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene as Unity would load it: src/'s components with their serialized fields set before
/// Awake, and data of its own. Building it clears an earlier scene, then wakes this one.
/// </summary>
public class Scene
{
    /// <summary>
    /// 0.02 s gives 50 frames a second; every timing in the tests is counted in these frames.
    /// </summary>
    public const float FrameLength = 0.02f;
    public readonly CharacterMover mover;
    public readonly List<QuestionPoint> points = new List<QuestionPoint>();
    public readonly Sprite doneSprite = new Sprite { name = "done" };
    public readonly DialogueSystem dialogue;
    public readonly GameObject dialogueBox;
    public readonly TextMeshProUGUI nameText, lineText;
    public readonly Image characterPortrait, studentPortrait;
    public readonly QuestionController questionController;
    public readonly QuestionUI questionUI;
    public readonly BaseWindowsTween questionWindow, endScreen;
    public readonly AudioManager audio;

    public Scene()
    {
        // Each test builds its own Scene; without Clear, the objects and tweens of the last one
        // would keep getting frames.
        Engine.Clear();
        dialogueBox = new GameObject("DialogueBox");
        var student = Character("Школьник", TextAlignmentOptions.Left, null);
        var leader = Character("Вожатая", TextAlignmentOptions.Right, "leader");
        var director = Character("Директор", TextAlignmentOptions.Right, "director");

        mover = Add<CharacterMover>("Character");
        mover.transform.localScale = new Vector3(0.6198f, 0.6198f, 0);
        for (int i = 0; i < 4; i++)
        {
            var point = Add<QuestionPoint>("Point " + (i + 1));
            // Points sit at x = 3, 6, 9 and 12 and the mover starts at 0, so with the speed of 3
            // set below, the tests expect each leg to take one second.
            point.transform.position = new Vector3(3 * (i + 1), 0, 0);
            var renderer = point.gameObject.AddComponent<SpriteRenderer>();
            renderer.sprite = new Sprite { name = "point" };
            // i % 2 alternates the first two PointType values, and the tests find a dialogue at
            // points 1 and 3 and a question at points 2 and 4.
            Set(point, "pointType", (PointType)(i % 2), "compliteSr", renderer, "compliteSprite", doneSprite);
            points.Add(point);
        }
        Set(mover, "points", points, "speed", 3f);

        dialogue = Add<DialogueSystem>("DialogueSystem");
        nameText = Add<TextMeshProUGUI>("Name", dialogueBox.transform);
        lineText = Add<TextMeshProUGUI>("Line", dialogueBox.transform);
        characterPortrait = Add<Image>("CharacterPortrait", dialogueBox.transform);
        studentPortrait = Add<Image>("StudentPortrait", dialogueBox.transform);
        var dialogues = new List<DialogueSO>
        {
            Dialogue(leader, "Привет! Добро пожаловать в лагерь.", student, "Здравствуйте!", leader, "Ответишь на вопрос?"),
            Dialogue(director, "Молодец, ты почти дошёл.", student, "Спасибо!")
        };
        // Names must match the declared fields exactly, including the first letter of сharacterSR,
        // which is not a Latin c; an unknown name gives a null FieldInfo and Set throws.
        Set(dialogue, "textSpeed", 0.05f, "dialoguesAllList", dialogues, "characterNameText", nameText, "dialogueText", lineText,
            "questionCharacter", leader, "nextBtn", Add<Button>("Next", dialogueBox.transform),
            "dialogueContainer", dialogueBox.transform, "сharacterSR", characterPortrait, "studentSR", studentPortrait);

        questionWindow = Add<BaseWindowsTween>("QuestionWindow");
        // Engine.Wake skips inactive objects, so this window's Awake waits until something
        // activates it.
        questionWindow.gameObject.SetActive(false);
        // The prefab is a live scene object; Instantiate maps its answerText and button fields
        // onto each clone's own components.
        var answerPrefab = Add<AnswerUi>("Answer");
        Set(answerPrefab, "answerText", answerPrefab.gameObject.AddComponent<TextMeshProUGUI>(), "button", answerPrefab.gameObject.AddComponent<Button>());
        var answerContainer = new GameObject("Answers");
        // Under the window, the answer buttons are inactive in hierarchy and get no frames
        // whenever the window is closed.
        answerContainer.transform.parent = questionWindow.transform;
        questionUI = Add<QuestionUI>("QuestionUI");
        Set(questionUI, "answerContainer", answerContainer.transform, "answerPf", answerPrefab, "windowsTween", questionWindow);
        var questions = new List<Question>
        {
            new Question { question = "Сколько будет 2 + 2?", answer = new List<string> { "3", "4", "5" }, correctAnswerIndex = 1 },
            new Question { question = "Какого цвета небо?", answer = new List<string> { "Зелёного", "Красного", "Голубого" }, correctAnswerIndex = 2 }
        };
        questionController = Add<QuestionController>("QuestionController");
        Set(questionController, "questions", questions, "questionUI", questionUI, "dialogueSystem", dialogue);

        endScreen = Add<BaseWindowsTween>("EndScreen");
        endScreen.gameObject.SetActive(false);
        Set(Add<ProgressController>("ProgressController"), "characterMover", mover, "questionController", questionController,
            "dialogueSystem", dialogue, "endScreen", endScreen);

        audio = Add<AudioManager>("AudioManager");
        audio.music = new AudioClip { name = "music" };
        audio.correct = new AudioClip { name = "correct" };
        audio.error = new AudioClip { name = "error" };
        Set(audio, "musicAS", Add<AudioSource>("Music"), "sfxAS", Add<AudioSource>("Effects"));
        // Load has to come after every Set: it marks the engine loaded and calls Awake on each
        // active behaviour, while AddComponent before it wakes nothing.
        Engine.Load();
    }

    /// <summary>
    /// The answer buttons as QuestionUI made them, in order.
    /// </summary>
    public List<AnswerUi> Answers => (List<AnswerUi>)Get(questionUI, "answers");

    public void Wait(float seconds)
    {
        // Starting at half a frame gives the nearest whole number of frames despite float drift:
        // Wait(0.1f) runs 5, Wait(1.1f) runs 55, and zero or less runs none.
        for (float time = FrameLength / 2; time < seconds; time += FrameLength)
        {
            Engine.Frame(FrameLength);
        }
    }

    public void Click() => Engine.Frame(FrameLength, true);

    /// <summary>
    /// Clicks the n-th answer button, which reaches ClickBtn only while it is interactable.
    /// </summary>
    public void Answer(int number)
    {
        var answers = Answers;
        // A number out of range or a disabled button clicks nothing, but the frame still runs.
        if (number >= 1 && number <= answers.Count && answers[number - 1].gameObject.GetComponent<Button>().interactable)
        {
            answers[number - 1].ClickBtn();
        }
        Engine.Frame(FrameLength);
    }

    public static object Get(object target, string field) => Field(target, field).GetValue(target);

    private static FieldInfo Field(object target, string name)
    {
        var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        // The second lookup finds the hidden field behind an auto-property; if neither exists, the
        // result is null and GetValue or SetValue throws.
        return target.GetType().GetField(name, flags) ?? target.GetType().GetField($"<{name}>k__BackingField", flags);
    }

    private static void Set(object target, params object[] namesAndValues)
    {
        for (int i = 0; i < namesAndValues.Length; i += 2)
        {
            Field(target, (string)namesAndValues[i]).SetValue(target, namesAndValues[i + 1]);
        }
    }

    private static T Add<T>(string name, Transform parent = null) where T : Component, new()
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        return gameObject.AddComponent<T>();
    }

    private static CharacterSO Character(string name, TextAlignmentOptions alignment, string icon)
    {
        var character = ScriptableObject.CreateInstance<CharacterSO>();
        character.nameCharacter = name;
        character.alignmentOptions = alignment;
        character.icon = icon == null ? null : new Sprite { name = icon };
        return character;
    }

    private static DialogueSO Dialogue(params object[] speakersAndLines)
    {
        var dialogue = ScriptableObject.CreateInstance<DialogueSO>();
        dialogue.dialogues = new List<DialogueInfo>();
        // Arguments alternate speaker and line, in the order they are shown.
        for (int i = 0; i < speakersAndLines.Length; i += 2)
        {
            dialogue.dialogues.Add(new DialogueInfo { character = (CharacterSO)speakersAndLines[i], line = (string)speakersAndLines[i + 1] });
        }
        return dialogue;
    }
}
