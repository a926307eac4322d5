using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary> Starts the example's host on a fresh preferences file, as a user starts the game. </summary>
public abstract class GameTest
{
    protected Host host;
    protected readonly string prefs = Path.GetTempFileName();

    protected GameTest()
    {
        Console.SetError(TextWriter.Null);
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        host = new Host(1);
    }

    /// <summary> Runs the commands and gives the last screen. </summary>
    protected string Do(params string[] commands)
    {
        string screen = "";
        foreach (string command in commands) screen = host.Do(command);
        return screen;
    }

    /// <summary> A new game from the Menu with the first tip skipped. </summary>
    protected string NewGame(string size = "4x4", string mode = "Normal")
    {
        Do("click " + size, "click " + mode, "click Play");
        return Do("click Skip");
    }

    protected static Tile[] Board { get { return Map.inst.map; } }
    protected static Hero TheHero { get { return (Hero)Board[Map.inst.GiveHeroId()]; } }

    /// <summary> Swaps the card in cell id for one the game's pool gives, as the map places cards. </summary>
    protected static T Place<T>(int id, T tile) where T : Tile
    {
        Board[id].AddToPool();
        Board[id] = tile;
        tile.rotate = false;
        tile.rectTrans.anchoredPosition = Map.inst.GiveMePosOfTile(id);
        tile.UpdateUI();
        return tile;
    }
}
