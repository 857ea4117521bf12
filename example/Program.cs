// The program's start: builds the game scene and runs it on commands read from standard input,
// one a line, printing what the screen shows after each; "pools N" runs the pool scripts' scene
// for N frames instead.
using System;
using UnityEngine;

if (args.Length == 2 && args[0] == "pools") {
    PoolScene.Run(int.Parse(args[1]));
    return;
}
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
