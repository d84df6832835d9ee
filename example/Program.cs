// The start: plays the host's part for the game's scripts. It builds the scenes in code (Scenes), runs frames and
// reads typed commands, one a line, printing what happens. The first argument, when given, names a PlayerPrefs file.
using System;
using System.Globalization;
using UnityEngine;

static class Program
{
	static void Main (string[] args)
	{
		if ( args.Length > 0 )
			PlayerPrefs.UseFile (args [0]);
		Engine.Output = Console.WriteLine;
		Scenes.Start ();
		Engine.Frame ();
		string line;
		while ( (line = Console.ReadLine ()) != null ) {
			string[] w = line.Split (new [] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if ( w.Length == 0 )
				continue;
			float[] n = Array.ConvertAll (w, s => float.TryParse (s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0);
			Console.WriteLine ("> " + line);
			if ( w [0] == "tap" && w.Length == 3 )
				Scenes.Tap (n [1], n [2]);
			else if ( w [0] == "drag" && w.Length == 5 )
				Scenes.Drag (n [1], n [2], n [3], n [4]);
			else if ( line.Trim () == "key escape" ) {
				Engine.KeyUp (KeyCode.Escape);
				Engine.Frame ();
			}
			else if ( w [0] == "wait" && w.Length == 2 )
				Engine.Run (n [1]);
			else if ( w [0] == "show" )
				Console.Write (Scenes.Show ());
			else
				Console.WriteLine ("commands: tap X Y | drag X1 Y1 X2 Y2 | key escape | wait SECONDS | show");
		}
	}
}
