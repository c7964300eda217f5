/*
 * Loads the scene, then repeatedly prints its buttons and clicks the one typed by its 1-based
 * number, until input ends.
 */
using System;
using SlayTheEmpire.Example;
using UnityEngine;

GameScene.Load();
while (true)
{
    Console.WriteLine();
    var buttons = GameScene.Print(Console.Out);
    Console.Write("Click: ");
    var line = Console.ReadLine();
    if (line == null)
    {
        break;
    }
    if (int.TryParse(line, out var number) && number >= 1 && number <= buttons.Count)
    {
        EngineLoop.Click(buttons[number - 1]);
        GameScene.Settle();
    }
}
