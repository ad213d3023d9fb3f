// The start: does the host's part for the scripts (see Scenes and Game) and reads one command a line.
using System;

static class Program
{
	static int Main(string[] args)
	{
		string controls = "keyboard";
		int? seed = null;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--controls") controls = args[++i];
			else if (args[i] == "--seed") seed = int.Parse(args[++i]);
		}
		Game game = new Game(controls, seed);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string output = game.Run(line);
			if (output == null) break;
			if (output != "") Console.WriteLine(output);
		}
		return 0;
	}
}
