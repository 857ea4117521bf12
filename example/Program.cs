// The program's start: builds the game scene and runs it on commands read from standard input,
// one a line, printing what the screen shows after each.
using System;
using UnityEngine;

var scene = GameScene.Build();
Console.WriteLine(scene.Status());
string line;
while (!Application.hasQuit && (line = Console.ReadLine()) != null) {
    try {
        scene.Command(line);
    } catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
        Console.WriteLine("not a command: " + line);
    }
    Console.WriteLine(scene.Status());
}
