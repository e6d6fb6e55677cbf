using System;
using ScenesLoading;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// Does the engine's part when the game starts: creates the entry scene's object and runs the
    /// frame loop for a bounded number of frames, or until the game quits.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Frames run when no count is given on the command line.
        /// </summary>
        public const int DefaultFrames = 600;

        public static int Main(string[] args)
        {
            var frames = args.Length > 0 ? int.Parse(args[0]) : DefaultFrames;
            Run(frames);
            Console.WriteLine($"start: stopped after {FrameLoop.FrameCount} frame(s); active scene \"{UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}\"");
            return 0;
        }

        /// <summary>
        /// Creates the entry scene's root object and runs the frame loop.
        /// </summary>
        public static void Run(int frames)
        {
            new GameObject("FirstSceneLoader").AddComponent<FirstSceneLoader>();
            FrameLoop.Run(frames);
        }
    }
}
