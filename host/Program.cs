// The start: loads the first scene, runs frames and reads the player's commands from standard input.
//   call OBJECT METHOD [ARG]   what a scene-wired button or touch does
//   click OBJECT               a tap: select it, press, invoke its Button.onClick, release
//   type OBJECT TEXT           typing into an input field, or setting a slider
//   hold OBJECT SECONDS        a finger held on it, then lifted
//   drag OBJECT DX [DY]        a finger put on it and moved by DX sideways and DY up (a list's scroll view scrolls)
//   frames N                   run N frames (1/30 s each)
//   show                       each active root's visible texts and its buttons' states
//   scene NAME                 loads a scene, as the game's own code does
//   open PATH                  opens a prefab by its Resources path in the current scene (a screen whose opener is not in src/)
//   pause                      the app leaves the screen (OnApplicationPause true, then false)
//   quit
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public static class Program
{
	public static int Main(string[] args)
	{
		Tables.Register();
		Engine.BuildScene("Title");
		Run(30);
		Console.WriteLine(Show());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			if (line == "quit") break;
			string output = Command(line);
			if (output.Length > 0) Console.WriteLine(output);
		}
		return 0;
	}

	public static void Run(int frames)
	{
		for (int i = 0; i < frames; i++) Engine.Frame();
	}

	/// <summary>Carries out one command line and returns what it prints.</summary>
	public static string Command(string line)
	{
		string[] parts = line.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
		switch (parts[0])
		{
			case "frames":
				Run(parts.Length > 1 ? int.Parse(parts[1]) : 1);
				return "";
			case "show":
				return Show();
			case "scene":
				if (parts.Length < 2) return "usage: scene NAME";
				UnityEngine.SceneManagement.SceneManager.LoadScene(parts[1]);
				Run(2);
				return "";
			case "open":
				if (parts.Length < 2) return "usage: open PATH";
				UnityEngine.Object.Instantiate(Resources.Load<GameObject>(parts[1]));
				Run(2);
				return "";
			case "pause":
				Engine.Pause(true);
				Engine.Pause(false);
				Run(1);
				return "";
			case "call":
				if (parts.Length < 3) return "usage: call OBJECT METHOD [ARG]";
				return Call(parts[1], parts[2], parts.Length > 3 ? parts[3] : null);
			case "click":
				if (parts.Length < 2) return "usage: click OBJECT";
				return Click(parts[1]);
			case "type":
				if (parts.Length < 3) return "usage: type OBJECT TEXT";
				return Type(parts[1], parts.Length > 3 ? parts[2] + " " + parts[3] : parts[2]);
			case "hold":
				if (parts.Length < 3) return "usage: hold OBJECT SECONDS";
				return Hold(parts[1], float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture));
			case "drag":
				if (parts.Length < 3) return "usage: drag OBJECT DX [DY]";
				return Drag(parts[1], float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture),
					parts.Length > 3 ? float.Parse(parts[3], System.Globalization.CultureInfo.InvariantCulture) : 0);
			default:
				return "unknown command: " + parts[0];
		}
	}

	static string Call(string name, string method, string arg)
	{
		GameObject g = Engine.Find(name, false);
		if (g == null) return "no active object " + name;
		foreach (var mb in g.GetComponents<MonoBehaviour>())
			if (Engine.Call(mb, method, arg))
			{
				Run(2);
				return "";
			}
		return "no method " + method + " on " + name;
	}

	/// <summary>A finger on the object: it is selected, pressed, its button (if any) clicked, and released.</summary>
	static string Click(string name)
	{
		GameObject g = Engine.Find(name, false);
		if (g == null) return "no active object " + name;
		Button b = g.GetComponents<Button>().FirstOrDefault();
		if (b != null && (!b.interactable || !b.enabled)) return "button " + name + " is disabled";
		EventSystem.current.SetSelectedGameObject(g);
		Input.Press();
		Run(1);
		if (b != null) b.onClick.Invoke();
		Toggle t = g.GetComponents<Toggle>().FirstOrDefault();
		if (t != null && t.interactable) t.isOn = t.group != null || !t.isOn;
		Input.Release();
		Run(2);
		return "";
	}

	/// <summary>Typing into an input field (ended with enter), or setting a slider to a value.</summary>
	static string Type(string name, string text)
	{
		GameObject g = Engine.Find(name, false);
		if (g == null) return "no active object " + name;
		InputField field = g.GetComponents<InputField>().FirstOrDefault();
		Slider slider = g.GetComponents<Slider>().FirstOrDefault();
		if (field != null)
		{
			field.text = text;
			field.onEndEdit.Invoke(text);
		}
		else if (slider != null) slider.value = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
		else return name + " takes no typing";
		Run(2);
		return "";
	}

	/// <summary>A finger held on the object for a while, then lifted (buttons that repeat while held).</summary>
	static string Hold(string name, float seconds)
	{
		GameObject g = Engine.Find(name, false);
		if (g == null) return "no active object " + name;
		EventSystem.current.SetSelectedGameObject(g);
		foreach (var h in g.GetComponents<MonoBehaviour>().OfType<IPointerEnterHandler>()) h.OnPointerEnter(new PointerEventData());
		Input.Press();
		Run(1);
		for (int i = 0; i < (int)(seconds * 30); i++)
		{
			Input.Touch(TouchPhase.Stationary, Vector2.zero);
			Run(1);
		}
		Input.Release();
		foreach (var h in g.GetComponents<MonoBehaviour>().OfType<IPointerExitHandler>()) h.OnPointerExit(new PointerEventData());
		Run(2);
		return "";
	}

	/// <summary>A finger put on the object and moved by (dx, dy), in steps of ten; each step also drags
	/// the nearest drag handler on the object or above it (a scroll view), as the event system does.</summary>
	static string Drag(string name, float dx, float dy)
	{
		GameObject g = Engine.Find(name, false);
		if (g == null) return "no active object " + name;
		IDragHandler handler = g.GetComponentInParent<IDragHandler>();
		EventSystem.current.SetSelectedGameObject(g);
		Input.Press();
		Run(1);
		int steps = Mathf.CeilToInt(Mathf.Max(Mathf.Abs(dx), Mathf.Abs(dy)) / 10f);
		for (int i = 1; i <= steps; i++)
		{
			Input.Touch(TouchPhase.Moved, new Vector2(dx * i / steps, dy * i / steps));
			if (handler != null) handler.OnDrag(new PointerEventData { delta = new Vector2(dx / steps, dy / steps) });
			Run(1);
		}
		Input.Release();
		Run(2);
		return "";
	}

	/// <summary>Each active root, its visible texts (with the path below the root) and its buttons.</summary>
	public static string Show()
	{
		var sb = new StringBuilder();
		sb.Append("[scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "]");
		foreach (GameObject root in Engine.Roots.Where(r => r.activeInHierarchy))
		{
			sb.Append("\n" + root.name);
			foreach (Transform t in root.GetComponentsInChildren<Transform>())
			{
				if (t == root.transform) continue;
				string path = Path(t, root.transform);
				Button b = t.GetComponents<Button>().FirstOrDefault();
				Text text = t.GetComponents<Text>().FirstOrDefault();
				bool inButton = false;
				for (Transform x = t.parent; x != null && x != root.transform; x = x.parent) inButton |= x.GetComponents<Button>().Any();
				// A button's own texts are shown on its line.
				if (b != null)
				{
					string label = string.Join(" | ", t.GetComponentsInChildren<Text>().Where(x => x.enabled && !string.IsNullOrEmpty(x.text)).Select(x => x.text.Replace("\n", " / ")));
					sb.Append("\n  [" + path + "] " + (b.interactable && b.enabled ? "on" : "off") + (label.Length > 0 ? "  " + label : ""));
				}
				else if (text != null && text.enabled && !string.IsNullOrEmpty(text.text) && !inButton)
					sb.Append("\n  " + path + ": " + text.text.Replace("\n", " / "));
			}
		}
		return sb.ToString();
	}

	static string Path(Transform t, Transform root)
	{
		string p = t.name;
		for (Transform x = t.parent; x != null && x != root; x = x.parent) p = x.name + "/" + p;
		return p;
	}
}
