// Starts the game in the console and runs the player loop. Each line of input is one click: a
// button's index clicks it, and esc presses Escape. It ends when the game quits or input ends.
using System;
using System.IO;
using UnityEngine;

Scene.Build(Path.GetFullPath("Saves"));
Engine.Frame();
Console.WriteLine(Scene.Show());

while (!Engine.quit && Console.ReadLine() is string line)
{
    var buttons = Scene.Buttons();
    if (line.Trim() == "esc")
        Engine.Press(KeyCode.Escape);
    else if (int.TryParse(line, out var index) && index >= 0 && index < buttons.Count)
        Engine.Click(buttons[index]);
    else
    {
        Console.WriteLine("Type a button's index, or esc.");
        continue;
    }
    Console.WriteLine(Scene.Show());

    // The quiz's feedback, then its next question.
    if (Engine.coroutinesPending)
    {
        Engine.RunCoroutines();
        Console.WriteLine(Scene.Show());
    }
}
