using System;

/// <summary>
/// Where the game server is: 127.0.0.1 and port 9933 unless GAME_SERVER_HOST or GAME_SERVER_PORT say otherwise.
/// </summary>
public class GameServer
{
    public static string Host = Environment.GetEnvironmentVariable("GAME_SERVER_HOST") ?? "127.0.0.1";
    public static int Port = int.Parse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "9933");
    public const string Zone = "FishGame";
}
