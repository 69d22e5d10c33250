// The start of the program: the host plays the Unity player's part, reading one command a line from standard input.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        GameHost.Setup();
        Engine.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
            if (!GameHost.Execute(line)) break;
        PlayerPrefs.Save();
    }
}
