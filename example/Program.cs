// The start: dotnet run --project example [-- --scene NAME] [--low-memory] [--cheats] [--seed N]
// Builds the scenes, begins with the first (the expansion-file loader unless --scene says), then
// reads one command a line from standard input and prints the screen after each.
using System;

namespace Start
{
	static class Program
	{
		static int Main(string[] args)
		{
			StartOptions options = new StartOptions();
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
				case "--scene":
					options.scene = args[++i];
					if (Array.IndexOf(Scenes.Names, options.scene) < 0)
						goto default;
					break;
				case "--low-memory": options.lowMemory = true; break;
				case "--cheats": options.cheats = true; break;
				case "--seed": options.seed = int.Parse(args[++i]); break;
				default:
					Console.Error.WriteLine("usage: Example [--scene " + string.Join("|", Scenes.Names) + "] [--low-memory] [--cheats] [--seed N]");
					return 2;
				}
			}
			Player player = new Player(options);
			Console.WriteLine(player.Screen());
			string line;
			while (!player.quit && (line = Console.ReadLine()) != null)
			{
				if (line.Trim().Length == 0)
					continue;
				Console.WriteLine("> " + line.Trim());
				string said = player.Do(line);
				if (said != null)
					Console.WriteLine(said);
				if (!player.quit)
					Console.WriteLine(player.Screen());
			}
			return 0;
		}
	}
}
