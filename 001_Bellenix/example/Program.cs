using System;
using UnityEngine;

// The start: what the Unity player does with the app's scene (load it, run the frame loop, quit).
// dotnet run --project 001_Bellenix/example -- <frames>   (in the working folder; default 300 frames)
public static class Program
{
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
        BellenixScene scene = BellenixScene.Build(Environment.CurrentDirectory);
        scene.Run(frames);
        UnityHost.Quit();
        return 0;
    }
}
