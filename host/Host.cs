// The host: plays Unity's part on this machine. It builds the scenes, runs the frames and feeds the phone's input from typed commands.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using CoreX;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.VR;

public static class Host
{
	static readonly Vector3 restingAcceleration = new Vector3(0, -1, 0);
	const float movement = 0.8f;

	public static void Main()
	{
		Start();
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
			Run(line);
	}

	/// <summary>A fresh start of the app: empty PlayerPrefs, no VR, the menu loaded and its first frame run.</summary>
	public static void Start()
	{
		Engine.Reset();
		CxApi.Ads.Reset();
		ApplicationModel.modeSelectShown = false;
		Scenes.Register();
		Engine.LoadScene("MenuScene");
		Engine.Step();
	}

	public static void Run(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		string argument = words.Length > 1 ? words[1] : null;
		switch (words[0])
		{
			case "wait": Wait(Number(argument)); break;
			case "click": Click(argument, words.Length > 2 ? bool.Parse(words[2]) : (bool?)null); break;
			case "drag": Drag(Number(argument), Number(words[2])); break;
			case "key": Input.PressKey(Enum.Parse<KeyCode>(argument)); Engine.Step(); break;
			case "look": InputTracking.head = Quaternion.Euler(new Vector3(0, Number(argument), 0)); Engine.Step(); break;
			case "move": Move(argument == "up" ? -movement : movement); break;
			case "show": Show(); break;
			case "prefs": foreach (var pair in PlayerPrefs.values) Engine.output.WriteLine(pair.Key + " = " + pair.Value); break;
			case "seed": UnityEngine.Random.InitState(int.Parse(argument)); break;
			default: Engine.output.WriteLine("unknown command: " + words[0]); break;
		}
	}

	static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

	static void Wait(float seconds)
	{
		for (int i = Mathf.RoundToInt(seconds / Engine.frameTime); i > 0 && !Engine.quit; i--)
			Engine.Step();
	}

	/// <summary>A toggle bound to the method is switched; otherwise the first behaviour on screen with that public method is called.</summary>
	static void Click(string method, bool? value)
	{
		Toggle toggle = Engine.Live<Toggle>().FirstOrDefault(t => t.onValueChanged != null && t.onValueChanged.Method.Name == method);
		if (toggle != null && value != null)
		{
			toggle.isOn = value.Value;
			return;
		}
		foreach (MonoBehaviour b in Engine.Live<MonoBehaviour>())
		{
			MethodInfo info = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public);
			if (info == null) continue;
			info.Invoke(b, info.GetParameters().Length == 0 ? null : new object[] { value ?? true });
			return;
		}
		Engine.output.WriteLine("nothing on screen answers " + method);
	}

	/// <summary>One finger goes down mid-screen, moves over five frames and lifts.</summary>
	static void Drag(float dx, float dy)
	{
		Vector2 position = new Vector2(960, 540), step = new Vector2(dx / 5, dy / 5);
		Touch(new Touch { position = position, phase = TouchPhase.Began });
		for (int i = 0; i < 5; i++)
		{
			position = position + step;
			Touch(new Touch { position = position, deltaPosition = step, deltaTime = Engine.frameTime, phase = TouchPhase.Moved });
		}
		Touch(new Touch { position = position, phase = TouchPhase.Ended });
		Input.touches = new Touch[0];
	}

	static void Touch(Touch touch)
	{
		Input.touches = new[] { touch };
		Engine.Step();
	}

	/// <summary>The phone's acceleration along y for 0.2 s: the raw reading (with gravity) and the gyro's user acceleration.</summary>
	public static void Move(float y)
	{
		Input.gyro.userAcceleration = new Vector3(0, y, 0);
		Input.acceleration = restingAcceleration + Input.gyro.userAcceleration;
		Wait(0.2f);
		Input.gyro.userAcceleration = Vector3.zero;
		Input.acceleration = restingAcceleration;
	}

	static void Show()
	{
		Engine.output.WriteLine("scene " + Engine.sceneName);
		foreach (GameObject root in Engine.objects.Where(o => o.transform.parent == null).ToList())
			Show(root.transform, "  ");
	}

	static void Show(Transform t, string indent)
	{
		if (!t.gameObject.activeSelf) return;
		GameObject o = t.gameObject;
		string shown = o.GetComponent<Text>() != null ? " \"" + o.GetComponent<Text>().text + "\"" : "";
		if (o.GetComponent<Slider>() != null) shown += " slider " + o.GetComponent<Slider>().value.ToString("0.00", CultureInfo.InvariantCulture);
		if (o.GetComponent<Toggle>() != null) shown += o.GetComponent<Toggle>().isOn ? " on" : " off";
		if (o.GetComponent<Image>() != null) shown += " alpha " + o.GetComponent<Image>().color.a.ToString("0.00", CultureInfo.InvariantCulture);
		Engine.output.WriteLine(indent + o.name + shown);
		foreach (Transform child in t.children)
			Show(child, indent + "  ");
	}

	/// <summary>For tests: the first object of that name in the loaded scenes.</summary>
	public static GameObject Find(string name)
	{
		return Engine.objects.FirstOrDefault(o => o.name == name);
	}
}
