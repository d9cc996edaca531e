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
	// Commands, one a line, from standard input or the file given: wait SECONDS, press Class.method [args] [@WHERE],
	// tap NAME, drag DX SECONDS, pinch D SECONDS, pause, resume, show, quit. The end of the input quits too, but for
	// a game in the background, which ends without quitting, as the system ends it. Debug.Log lines print as they come.
	public static int Main(string[] args)
	{
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		PlayerLoop.Reset();   // a game started again in the same process (tests) starts from nothing
		paused = false;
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
		if (!paused)
			PlayerLoop.Quit();
		return 0;
	}

	static bool paused;   // in the background: no frames run

	static void Run(string line)
	{
		string[] words = Words(line);
		if (words.Length == 0 || words[0].StartsWith("#"))
			return;
		if (words[0] == "wait" && words.Length == 2)
			PlayerLoop.Run(paused ? 0f : float.Parse(words[1], CultureInfo.InvariantCulture));
		else if (words[0] == "press" && words.Length >= 2)
		{
			int at = line.IndexOf(" @");
			Press(words[1], Words(at < 0 ? line : line.Substring(0, at)).Skip(2).ToArray(), at < 0 ? null : line.Substring(at + 2).Trim());
		}
		else if (words[0] == "tap" && words.Length >= 2)
			Tap(line.Substring(words[0].Length).Trim());
		else if (words[0] == "drag" && words.Length == 3)
			PlayerLoop.Drag(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
		else if (words[0] == "pinch" && words.Length == 3)
			PlayerLoop.Pinch(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
		else if (words[0] == "pause" || words[0] == "resume")
		{
			// the game goes to the background, or comes back
			paused = words[0] == "pause";
			PlayerLoop.Pause(paused);
		}
		else if (words[0] == "show")
			Show(GameObject.Find("/Canvas").transform, "");
		else if (words[0] == "quit")
			PlayerLoop.Quit();
		else
			Console.WriteLine("Error: unknown command: " + line);
	}

	static string[] Words(string line)
	{
		return line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
	}

	// A button: the public method on the first shown component of that type (or the activity's instance). WHERE aims
	// at a shown object, the first whose path, as `show` prints it, ends with WHERE, or whose text is WHERE: the press
	// reaches the component on it or on its nearest parent that has one.
	static void Press(string target, string[] args, string where)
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
		object instance = method.IsStatic ? null : (object)Scene.Find(type, t => where == null || Aimed(t, where));
		MethodInfo get = type.GetMethod("getInstance", BindingFlags.Public | BindingFlags.Static, null, System.Type.EmptyTypes, null);
		if (instance == null && get != null && where == null)
			instance = get.Invoke(null, null);
		if (instance == null && !method.IsStatic)
		{
			Console.WriteLine("Error: no shown " + type.Name + (where == null ? "" : " at " + where));
			return;
		}
		if (instance is Component && Off((Component)instance))
		{
			Console.WriteLine("Error: the button of " + type.Name + " is off");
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

	// A slot whose buttons (its own, or its shown children's) are all off cannot be pressed.
	static bool Off(Component c)
	{
		if (c is Gui)
			return false;
		Button[] buttons = new Transform[] { c.transform }.Concat(c.transform.Cast<Transform>().Where(Shown)).Select(t => t.GetComponent<Button>()).Where(b => b != null).ToArray();
		return buttons.Length > 0 && !buttons.Any(b => b.enabled && b.interactable);
	}

	static bool Aimed(Transform t, string where)
	{
		string path = Path(t);
		return path == where || path.EndsWith("/" + where) || t.GetComponent<Text>() != null && t.GetComponent<Text>().text == where;
	}

	// An object's path as `show` prints it: from under its root (/Canvas for the screens).
	static string Path(Transform t)
	{
		return t.parent == null ? "" : t.parent.parent == null ? Name(t) : Path(t.parent) + "/" + Name(t);
	}

	// A shown object's name; among shown siblings of the same name, with "#" and its place from 0.
	static string Name(Transform t)
	{
		Transform[] same = t.parent.Cast<Transform>().Where(c => c.name == t.name && Shown(c)).ToArray();
		return same.Length > 1 ? t.name + "#" + Array.IndexOf(same, t) : t.name;
	}

	static bool Shown(Transform t)
	{
		return t.gameObject.activeInHierarchy && !PlayerLoop.Destroying(t.gameObject);
	}

	// Every shown Text under /Canvas that says something, with its path.
	static void Show(Transform t, string path)
	{
		foreach (Transform child in t)
		{
			if (!Shown(child))
				continue;
			string p = path + Name(child);
			Text text = child.GetComponent<Text>();
			if (text != null && !string.IsNullOrEmpty(text.text))
				Console.WriteLine(p + ": " + text.text);
			Show(child, p + "/");
		}
	}
}
