// The start: declares the scenes, loads scene 0 as Unity does at launch, runs frames until the first
// screen is up, and prints what the player would see. The GameSparks server is not rebuilt: it is
// reachable, and each request it gets goes unanswered (a test's handler answers in its place).
using System;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        Scenes.Declare();
        GSServer.Reachable = true;
        SceneManager.LoadScene(0);
        Engine.RunUntil(() => Show.ActiveScreen() != null && Show.ActiveScreen() != "LoadingScreen", 10f);
        Console.WriteLine(Show.Text());
        foreach (Exception e in Engine.Exceptions)
            Console.Error.WriteLine(e);
        return Engine.Exceptions.Count == 0 ? 0 : 1;
    }
}
