// The start: plays the engine's part for the boot and runs frames until the flow reaches the title node.
using System;
using System.IO;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Boot.Setup(Path.Combine(Path.GetTempPath(), "adv-example"));
            Boot.Start();
            bool title = Boot.RunToTitle(60 * 60, node => Console.WriteLine("== frame " + Time.frameCount + ": node " + node));
            Console.WriteLine("== entered: " + string.Join(" -> ", Boot.Entered));
            return title ? 0 : 1;
        }
    }
}
