/*
 * Builds one named scene through Scenes and plays it step by step from standard input, ending with
 * 0 when input runs out or another scene becomes active.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

// Starts one game or the chapter screen: dotnet run --project example -- <Name>
// Then reads "click <object>" and "wait <seconds>" lines, and prints the state after each.
string name = args.FirstOrDefault() ?? "";
if (!Scenes.Names.Contains(name))
{
    Console.Error.WriteLine("usage: dotnet run --project example -- <Name>, Name one of: " + string.Join(", ", Scenes.Names));
    return 1;
}
MonoBehaviour script = Scenes.Load(name);
EngineLoop.Run(5);
// Starting with an empty line makes the first pass print the state before any input; ReadLine
// returns null at the end of input, which stops the loop.
for (string line = ""; line != null; line = Console.ReadLine())
{
    // Splitting into at most two parts keeps everything after the first space as the argument, so
    // "click images[0]" gives the name images[0].
    string[] words = line.Trim().Split(' ', 2);
    if (words[0] == "click" && words.Length == 2)
    {
        if (Scenes.Click(words[1]))
        {
            EngineLoop.Run(5);
        }
        else
        {
            Console.WriteLine("no active object named " + words[1] + ": not clicked");
        }
    }
    else if (words[0] == "wait" && words.Length == 2
        && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
    {
        EngineLoop.Run(seconds);
    }
    else if (words[0] != "")
    {
        Console.WriteLine("commands: click <object>, wait <seconds>");
    }
    if (SceneManager.GetActiveScene().name != name)
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        return 0;
    }
    foreach (string state in Scenes.State(script))
    {
        Console.WriteLine(state);
    }
}
return 0;
