/*
 * Runs each test against a whole game: it resets the engine's static state, can start a server
 * backed by an in-memory database, and loads the Login scene. Tests then drive frames and UI
 * commands and read the UI back by object path. Tests use a Game in a using block, so Dispose
 * resets the engine and stops the server. Parallel runs are off because the engine, the scene name
 * and the connection are static and shared by every Game.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using FishServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One game started as a player starts it: the host's scenes, opened at Login, against an in-process server stand-in.
public class Game : IDisposable
{
    public GameServerApp Server;

    static Game()
    {
        // The folder name uses the process id, so every test in one run shares one data folder.
        string data = Path.Combine(Path.GetTempPath(), "fishgame-tests-" + Process.GetCurrentProcess().Id);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
    }

    public Game(bool server = true, bool admin = false, ServerSettings settings = null)
    {
        // Clears the state an earlier test left before anything is loaded.
        Engine.Reset();
        // A fresh start: no scene but Login, no connection left by an earlier game.
        Scenes.CURRENTSCENE = "Login";
        SmartFoxConnection.Connection = null;
        if (server)
        {
            // Port 0 is passed and the real port is read back from Server.Port. Tests that pass no
            // settings get both intervals set to 0.
            Server = ServerHost.Start(0, ":memory:", settings ?? new ServerSettings { FishInterval = 0, BossInterval = 0 });
            GameServer.Port = Server.Port;
        }
        else
        {
            // No server is started, so a login attempt fails. The no-server login test depends on
            // this.
            GameServer.Port = 1;
        }
        GameScenes.Admin = admin;
        GameScenes.Register();
        SceneManager.LoadScene("Login");
        // Two frames let the Login scene finish starting before a test types into it.
        Frames(2);
    }

    public void Frames(int count, float deltaTime = 0.02f)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Step(deltaTime);
        }
    }

    // Steps frames, letting the network work between them, until the condition holds.
    public void Until(Func<bool> condition, float seconds = 10)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!condition())
        {
            // The check runs before each step, so a condition that is already true returns at once
            // with no frame stepped. The assertion ends the test with "timed out" once the time
            // limit is passed.
            Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out");
            Engine.Step(0.02f);
            // The short sleep gives the network time to deliver between frames.
            Thread.Sleep(2);
        }
    }

    public void Do(string command)
    {
        string output = Engine.Execute(command);
        // Engine.Execute reports a failed command as text beginning with "error", not as an
        // exception.
        Assert.False(output.StartsWith("error"), output);
    }

    public string Text(string path)
    {
        return Engine.FindPath(path).GetComponent<Text>().text;
    }

    public bool Active(string path)
    {
        GameObject go = Engine.FindPath(path);
        return go != null && go.activeInHierarchy;
    }

    public string Alert
    {
        // Null means no alert dialog is showing.
        get { return Active("Canvas/AlertDialog/PanelAlerDialog") ? Text("Canvas/AlertDialog/PanelAlerDialog/TxtContent") : null; }
    }

    public void Login(string name)
    {
        Do("type Canvas/PanelLogin/InputName " + name);
        Do("click Canvas/PanelLogin/ButtonDevice");
        // Waits for the scene name, the controller and the Home canvas, so UI reads that follow
        // find the Home objects.
        Until(() => Scenes.CURRENTSCENE == "Home" && HomeController.instance != null && Active("Canvas/Home"));
        Frames(5);
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Server != null)
        {
            Server.Stop();
        }
    }
}
