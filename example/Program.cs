using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: builds the run scene and runs the engine's frame loop, tapping the screen at the
/// frames given. After a death it presses Try Again until the runs asked for were played.
/// Usage: dotnet run --project example -- 60 135 600 --runs 2   (the engine's log goes to stderr)
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var taps = new HashSet<int>();
        int runs = 1;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--runs") runs = int.Parse(args[++i]);
            else taps.Add(int.Parse(args[i]));
        }

        var scene = new RunScene();
        Engine.LoadScene(scene.Build);
        int deaths = 0, second = 0;
        bool pressed = false;
        int lastFrame = (taps.Count > 0 ? taps.Max() : 0) + 60 * 60;
        for (int frame = 1; frame <= lastFrame; frame++)
        {
            if (taps.Contains(frame)) Input.Tap();
            GameState before = Interface.Instance.CurrentGameState;
            Engine.Step();
            var game = Interface.Instance;
            if ((int)Time.time > second)
            {
                second = (int)Time.time;
                Vector3 p = scene.Wil.transform.position;
                Console.WriteLine("{0,4}s  {1,-9}  x={2,6:F1} y={3,5:F1}  score={4}  gems={5}", second, game.CurrentGameState, p.x, p.y, game.Score, game.GemScore);
            }
            if (game.CurrentGameState == GameState.Dead && before != GameState.Dead)
            {
                deaths++;
                pressed = false;
                Console.WriteLine("death {0}: {1} at {2} / {3}", deaths, Player.CauseOfDeath, Player.DeathComponent[0], Player.DeathComponent[1]);
            }
            if (game.CurrentGameState == GameState.Dead && scene.EndOfRunMenu.activeSelf && !pressed)
            {
                if (deaths >= runs) break;
                pressed = true;
                scene.TryAgain.GetComponent<tk2dUIItem>().Press();
            }
        }

        Console.WriteLine("analytics sent:");
        foreach (var e in FlurryAndroid.Events)
            Console.WriteLine("  flurry  " + e.Name + (e.Parameters == null ? "" : " " + string.Join(", ", e.Parameters.Select(kv => kv.Key + "=" + kv.Value))));
        foreach (var e in KontagentBinding.Events)
            Console.WriteLine("  upsight " + e.Key + " " + string.Join(", ", e.Value.Select(kv => kv.Key + "=" + kv.Value)));
    }
}
