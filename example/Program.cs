using System;

namespace Player
{
    // The start: builds the game's scenes in code, then reads one command a line.
    public static class Program
    {
        public static int Main(string[] args)
        {
            int seed = 1;
            for (int i = 0; i < args.Length - 1; i++)
                if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
            Host host = new Host(seed, Console.Out);
            host.Boot();
            Console.WriteLine("ready: type commands (state, wait S, click, swipe left|right, tap up|down|left|right, point NAME, quit)");
            string line;
            while ((line = Console.ReadLine()) != null)
                if (!host.Execute(line)) break;
            return 0;
        }
    }
}
