// Stand-in for the Unity player's executable: boots scene 0, then reads one command a line from standard input and prints what each shows.
using System;
using UnityEngine;

public static class Program
{
	public static int Main()
	{
		Write(Player.Boot());
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (Console.IsInputRedirected)
			{
				Console.WriteLine("> " + line);
			}
			Write(Player.Run(line));
		}
		return 0;
	}

	static void Write(string text)
	{
		if (text.Length > 0)
		{
			Console.WriteLine(text.TrimEnd('\n', '\r'));
		}
	}
}
