// The start: plays Unity's part (builds the scene, runs the player loop, reads commands).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	// Commands, one a line, from standard input or the file given: wait SECONDS, press Class.method [args],
	// tap NAME, drag DX SECONDS, pinch D SECONDS, show, quit. The end of the input quits too. Debug.Log
	// lines print as they come.
	public static int Main(string[] args)
	{
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		PlayerLoop.Reset();   // a game started again in the same process (tests) starts from nothing
		Scene.Build();
		// MainActivity.Start gives the first-run goods through ItemsActivity, whose catalogue its own
		// Start builds: it is made first, so that its Start comes first in the first frame.
		ItemsActivity.getInstance();
		MainActivity.getInstance();
		PlayerLoop.RunFrame(0.05f);   // the scene's first frame: the Starts run, the cell loads
		string line;
		while (!PlayerLoop.quit && (line = input.ReadLine()) != null)
		{
			try
			{
				Run(line.Trim());
			}
			catch (Exception e)
			{
				Console.WriteLine("Exception: " + (e is TargetInvocationException ? e.InnerException : e));
			}
		}
		PlayerLoop.Quit();
		return 0;
	}

	static void Run(string line)
	{
		string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
			return;
		if (words[0] == "wait" && words.Length == 2)
			PlayerLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
		else if (words[0] == "press" && words.Length >= 2)
			Press(words[1], words.Skip(2).ToArray());
		else if (words[0] == "tap" && words.Length >= 2)
			Tap(line.Substring(words[0].Length).Trim());
		else if (words[0] == "drag" && words.Length == 3)
			PlayerLoop.Drag(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
		else if (words[0] == "pinch" && words.Length == 3)
			PlayerLoop.Pinch(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
		else if (words[0] == "show")
			Show(GameObject.Find("/Canvas").transform, "");
		else if (words[0] == "quit")
			PlayerLoop.Quit();
		else
			Console.WriteLine("Error: unknown command: " + line);
	}

	// A button: the public method on the scene's component of that type (or the activity's instance).
	static void Press(string target, string[] args)
	{
		int dot = target.LastIndexOf('.');
		Type type = dot > 0 ? Scene.Type(target.Substring(0, dot)) : null;
		if (type == null)
		{
			Console.WriteLine("Error: unknown class " + target);
			return;
		}
		MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).OrderBy(m => m.DeclaringType == type ? 0 : 1).FirstOrDefault(m => m.Name == target.Substring(dot + 1)
			&& args.Length <= m.GetParameters().Length && args.Length >= m.GetParameters().Count(p => !p.IsOptional));
		if (method == null)
		{
			Console.WriteLine("Error: no method " + target + " taking " + args.Length + " argument(s)");
			return;
		}
		object instance = method.IsStatic ? null : (object)Scene.Find(type);
		MethodInfo get = type.GetMethod("getInstance", BindingFlags.Public | BindingFlags.Static, null, System.Type.EmptyTypes, null);
		if (instance == null && get != null)
			instance = get.Invoke(null, null);
		if (instance == null && !method.IsStatic)
		{
			Console.WriteLine("Error: no " + type.Name + " in the scene");
			return;
		}
		ParameterInfo[] ps = method.GetParameters();
		object[] values = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++)
		{
			Type pt = ps[i].ParameterType;
			values[i] = i >= args.Length ? ps[i].DefaultValue : pt.IsEnum ? Enum.Parse(pt, args[i], true) : Convert.ChangeType(args[i], pt, CultureInfo.InvariantCulture);
		}
		method.Invoke(instance, values);
	}

	// A tap on a world object found by name (its collider or a child's), then a few frames.
	static void Tap(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null)
		{
			Console.WriteLine("Error: no active object " + name);
			return;
		}
		PlayerLoop.Tap(go);
		PlayerLoop.Run(0.2f);
	}

	// Every active Text under /Canvas that says something, with its path.
	static void Show(Transform t, string path)
	{
		foreach (Transform child in t)
		{
			if (!child.gameObject.activeInHierarchy)
				continue;
			string p = path + child.name;
			Text text = child.GetComponent<Text>();
			if (text != null && !string.IsNullOrEmpty(text.text))
				Console.WriteLine(p + ": " + text.text);
			Show(child, p + "/");
		}
	}
}
