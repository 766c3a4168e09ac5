using System;
using UnityEngine;

/// <summary>
/// Does Unity's part: loads the scene, then runs frames and passes on typed input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        PlayerPrefs.FileName = "PlayerPrefs.json";
        Scene.Load();
        Player.Step();
        Console.WriteLine("Commands: wait SECONDS, press BUTTON, tap X Y, key NAME, pause, resume, show, quit");

        string line;
        while ((line = Console.ReadLine()) != null && Commands.Execute(line, Console.Out))
        {
        }
    }
}
