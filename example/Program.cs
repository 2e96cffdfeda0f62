// The example: the host's part of the engine. It registers the scenes, loads the named one, feeds
// the input read from standard input, runs the frames and prints the screen.
//   dotnet run --project example -- [scene] [seconds] < input
// Each input line: <time> press|hold|release <key or button>, <time> axis <name> <value>, or
// <time> print (prints the screen at that time).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : "Title";
		float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 10;
		Host.Reset(1);
		Scenes.Register();
		List<float> prints = new List<float>();
		if (Console.IsInputRedirected)
		{
			string line;
			while ((line = Console.In.ReadLine()) != null)
			{
				string[] words = line.Trim().Split(' ');
				if (words.Length < 2 || words[0].StartsWith("#"))
				{
					continue;
				}
				float time = float.Parse(words[0], CultureInfo.InvariantCulture);
				if (words[1] == "print")
				{
					prints.Add(time);
				}
				else if (words[1] == "axis")
				{
					Host.Feed(time, "axis", string.Join(" ", words, 2, words.Length - 3), float.Parse(words[words.Length - 1], CultureInfo.InvariantCulture));
				}
				else
				{
					Host.Feed(time, words[1], string.Join(" ", words, 2, words.Length - 2), 0);
				}
			}
		}
		prints.Sort();
		Host.Load(scene);
		foreach (float time in prints)
		{
			Host.Run(time - Host.clock);
			Print();
		}
		Host.Run(seconds - Host.clock);
		if (Host.quit)
		{
			Console.WriteLine("Quit.");
		}
		Print();
		return 0;
	}

	static void Print()
	{
		Console.WriteLine("--- screen at " + Host.clock.ToString("F2", CultureInfo.InvariantCulture) + " s");
		foreach (string line in Host.Screen())
		{
			Console.WriteLine(line);
		}
	}
}
