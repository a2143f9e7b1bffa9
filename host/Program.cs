// Stand-in for the Unity player's start-up: registers the game's scenes, opens Login and runs the frame loop on stdin
// commands. `--admin` starts the Home scene with the admin tools (ToolAdminController.isAdmin).
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        GameScenes.Admin = Array.IndexOf(args, "--admin") >= 0;
        GameScenes.Register();
        SceneManager.LoadScene("Login");
        Engine.Run(Console.In);
    }
}
