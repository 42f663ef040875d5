// The start: loads the game scene into the engine stand-in and plays it from typed commands until
// the input ends, the scene is left or the program quits.
using System;
using System.Globalization;
using UnityEngine;

const string usage = "usage: look | click X Y | touch X Y | key escape | wait S   (X, Y in screen pixels, S in seconds)";
Host.Load(GameScene.Build);
string line;
while (Host.running && (line = Console.ReadLine()) != null)
{
    var word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (word.Length == 1 && word[0] == "look")
        Host.Look().ForEach(Console.WriteLine);
    else if (word.Length == 3 && word[0] is "click" or "touch" && Number(word[1], out var x) && Number(word[2], out var y))
    {
        if (word[0] == "click")
            Host.Click(x, y);
        else
            Host.Touch(x, y);
    }
    else if (word.Length == 2 && word[0] == "key" && word[1] == "escape")
        Host.Key(KeyCode.Escape);
    else if (word.Length == 2 && word[0] == "wait" && Number(word[1], out var seconds) && seconds >= 0)
        Host.Wait(seconds);
    else
        Console.WriteLine(usage);
}

static bool Number(string s, out float value) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
