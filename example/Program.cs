using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the engine's part: registers the scenes, loads the menu and shows its first frame, then
/// reads commands from standard input until its end or until the game quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        Host.Frame();
        Commands.Run(Console.In, Console.IsInputRedirected);
    }
}
