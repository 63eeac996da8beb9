/*
 * Builds a small host scene from stub objects and prints the state of a spawned Player. It adds
 * the PAPlayerEditor plug-in and a DataManager, plus an EditorManager only for "editor". It stores
 * the arcade settings before the Player exists. It then sends Start and three Updates, printing
 * scale and movement fields before and after those frames.
 */
using System;
using UnityEngine;

namespace PA_PlayerEditor.Example
{
    // Does the host's part; the argument is "editor", "zen" or none (a plain arcade level).
    class Program
    {
        static void Main(string[] args)
        {
            string mode = args.Length > 0 ? args[0] : "";
            new GameObject().AddComponent<PAPlayerEditor>();
            new GameObject().AddComponent<DataManager>();
            if (mode == "editor")
            {
                new GameObject().AddComponent<EditorManager>();
            }
            // Zen stores IsArcade true with ArcadeDifficulty 0; any other mode stores false and 1.
            DataManager.inst.Settings["IsArcade"] = mode == "zen";
            DataManager.inst.Settings["ArcadeDifficulty"] = mode == "zen" ? 0 : 1;
            Player player = new GameObject().AddComponent<Player>();
            player.gameObject.SendMessage("Start");
            Print("after spawn", player);
            for (int frame = 0; frame < 3; frame++)
            {
                player.gameObject.SendMessage("Update");
            }
            Print("after 3 frames", player);
        }

        static void Print(string when, Player player)
        {
            Console.WriteLine($"{when}: render {player.render.transform.localScale}, rb {player.rb.transform.localScale}, canTakeDamage {player.canTakeDamage}, idleSpeed {player.idleSpeed}, "
                + $"boostSpeed {player.boostSpeed}, boostCooldown {player.boostCooldown}, minBoostTime {player.minBoostTime}, maxBoostTime {player.maxBoostTime}");
        }
    }
}
