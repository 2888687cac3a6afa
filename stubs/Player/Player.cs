// Stand-in for the Unity player, the host: it makes the scene (the object Scripts with the game's
// start component), runs frames, and turns lines from standard input into engine input.
using System;
using System.Collections.Concurrent;
using System.Threading;
using Planet;
using UnityEngine;

public static class Player
{
    public static void Main()
    {
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string input;
            while ((input = Console.ReadLine()) != null)
                lines.Add(input);
            lines.Add("quit");
        }) { IsBackground = true }.Start();
        new GameObject("Scripts").AddComponent<Bootstrap>();
        Engine.Focus(true);
        while (!Engine.HasQuit)
        {
            string line;
            if (lines.TryTake(out line, 20))
                Run(line);
            Engine.Frame();
        }
    }

    private static void Run(string line)
    {
        var space = line.IndexOf(' ');
        var argument = space < 0 ? "" : line.Substring(space + 1);
        switch (space < 0 ? line : line.Substring(0, space))
        {
            case "click":
                Engine.Click(argument);
                break;
            case "select":
                var last = argument.LastIndexOf(' ');
                GameObject.Find(argument.Substring(0, last)).GetComponent<UIPopupList>().value = argument.Substring(last + 1);
                break;
            case "escape":
                Engine.Escape();
                break;
            case "focus":
                Engine.Focus(bool.Parse(argument));
                break;
            case "screen":
                Console.Write(Engine.ScreenText());
                break;
            case "quit":
                UnityEngine.Application.Quit();
                break;
            default:
                Console.WriteLine("Commands: click PATH, select PATH VALUE, escape, focus true|false, screen, quit");
                break;
        }
    }
}
