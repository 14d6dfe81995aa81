// The host's part: loads the scene, then reads commands from standard input, one a line
// (click, answer N, wait S), runs their frames and prints what the screen shows after each.
using System;
using System.Globalization;
using UnityEngine;

// Builds one Scene, then echoes each input line and turns it into one Scene call (a click, an
// answer or a wait), each of which runs frames. Only an accepted command is followed by Show,
// which prints the mover, the points, the dialogue, the question window with its answers and the
// end screen.
var scene = new Scene();
string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    Console.WriteLine("> " + line);
    // Each branch needs an exact word count, so "click now" or a bare "answer" gets the usage
    // text; the wait value is parsed with the invariant culture, so 0.5 works under any locale.
    if (words.Length == 2 && words[0] == "answer" && int.TryParse(words[1], out var number))
    {
        scene.Answer(number);
    }
    else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], CultureInfo.InvariantCulture, out var seconds))
    {
        scene.Wait(seconds);
    }
    else if (words.Length == 1 && words[0] == "click")
    {
        scene.Click();
    }
    else
    {
        Console.WriteLine("commands: click, answer N, wait S");
        continue;
    }
    Show(scene);
}

static void Show(Scene scene)
{
    var position = scene.mover.transform.position;
    // Scene.Get reads this private field by reflection.
    var target = (int)Scene.Get(scene.mover, "targetPointIndex");
    // Vector3 equality is exact, so "at" shows only after MoveTowards has returned the point's own
    // position.
    var where = position == scene.points[target].transform.position ? "at" : "heading to";
    Console.WriteLine($"  character at ({position.x:0.##}, {position.y:0.##}), {where} point {target + 1}");
    Console.Write("  points:");
    for (int i = 0; i < scene.points.Count; i++)
    {
        Console.Write($" {i + 1} {scene.points[i].pointType} ({scene.points[i].gameObject.GetComponent<SpriteRenderer>().sprite.name})");
    }
    Console.WriteLine();
    if (scene.dialogueBox.activeSelf)
    {
        Console.WriteLine($"  dialogue: {scene.nameText.text} ({scene.nameText.alignment}): {scene.lineText.text}");
        Console.WriteLine($"  lit portrait: {(scene.studentPortrait.color == Color.white ? "student" : "character " + scene.characterPortrait.sprite?.name)}");
    }
    var window = scene.questionWindow;
    // An active window whose isActiveWithTween is false is still playing its close; the object
    // goes inactive only when that close ends.
    Console.WriteLine($"  question window: {(!window.gameObject.activeSelf ? "closed" : window.isActiveWithTween ? "open" : "closing")}");
    var answers = scene.Answers;
    for (int i = 0; window.gameObject.activeSelf && i < answers.Count; i++)
    {
        var enabled = answers[i].gameObject.GetComponent<UnityEngine.UI.Button>().interactable;
        Console.WriteLine($"    {i + 1}. {answers[i].gameObject.GetComponent<TMPro.TextMeshProUGUI>().text}{(enabled ? "" : " (disabled)")}");
    }
    Console.WriteLine($"  end screen: {(scene.endScreen.gameObject.activeSelf ? "open" : "closed")}");
}
