using System;
using UnityEngine;

/// <summary>
/// The start: loads the example scene, then reads lines from standard input and prints the cube
/// after each. "key K" presses a key; "drag x0 y0 x1 y1" drags the pointer across the screen.
/// </summary>
public static class Program
{
    const int DRAG_FRAMES = 6;

    public static void Main()
    {
        var app = ExampleScene.Load();
        EngineHost.RunFrame();

        var rotation = app.GetCubeRotation();
        var skin = app.database.GetSkinData(ExampleScene.SKIN_ID);
        app.cubeChecker.OnSolved(() => Console.WriteLine("Solved"));
        Console.WriteLine(ExampleScene.ReadCube(rotation.targetCube, skin));

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 2 && words[0] == "key" && Enum.TryParse(words[1], true, out KeyCode key))
            {
                EngineHost.PressKey(key);
                EngineHost.RunFrame();
            }
            else if (words.Length == 5 && words[0] == "drag")
            {
                Drag(new Vector2(float.Parse(words[1]), float.Parse(words[2])), new Vector2(float.Parse(words[3]), float.Parse(words[4])));
            }
            else
            {
                Console.Error.WriteLine("Unknown line: " + line);
                continue;
            }

            while (rotation.IsRotating())
            {
                EngineHost.RunFrame();
            }
            Console.WriteLine(ExampleScene.ReadCube(rotation.targetCube, skin));
        }
    }

    /// <summary>
    /// Presses at from, moves to to over a few frames and lets go.
    /// </summary>
    public static void Drag(Vector2 from, Vector2 to)
    {
        EngineHost.PointerDown(from);
        EngineHost.RunFrame();
        for (int i = 1; i <= DRAG_FRAMES; i++)
        {
            EngineHost.PointerMove(from + (to - from) * ((float)i / DRAG_FRAMES));
            EngineHost.RunFrame();
        }
        EngineHost.PointerUp();
        EngineHost.RunFrame();
    }
}
