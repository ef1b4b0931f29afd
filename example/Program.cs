using System;
using System.Globalization;
using UnityEngine;

// Reads the player's commands from standard input: wait S, click NAME [x y], key NAME, hit, show.
var host = new Host();
string line;
while ((line = Console.ReadLine()) != null)
{
	string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (a.Length == 0) continue;
	float Arg(int i) => float.Parse(a[i], CultureInfo.InvariantCulture);
	switch (a[0])
	{
		case "wait": host.Wait(Arg(1)); break;
		case "click":
			if (!host.Click(a[1], a.Length > 3 ? Arg(2) : null, a.Length > 3 ? Arg(3) : null)) Console.WriteLine(a[1] + ": no such button to click now");
			break;
		case "key": host.Key(a[1]); break;
		case "hit": if (!host.Hit()) Console.WriteLine("hit: no wall is flying"); break;
		case "show": Console.Write(host.Show()); break;
		default: Console.WriteLine("commands: wait S | click NAME [x y] | key NAME | hit | show"); break;
	}
}
EngineLoop.Quit();
