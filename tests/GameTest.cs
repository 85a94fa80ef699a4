using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the app afresh through the host, with its output captured and no remote settings.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly StringWriter output = new StringWriter();
	static readonly string[] settings = { "CX_BUILD_FLAGS", "CX_showAdMob", "CX_showAdOnVRExit" };

	protected GameTest()
	{
		Dispose();
		Engine.output = output;
		Store.titles.Clear();
		typeof(InAppPurchaseManager).GetField("OnPurchaseCompletedEvent", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		Host.Start();
		Host.Run("seed 1");
	}

	public void Dispose()
	{
		foreach (string name in settings) Environment.SetEnvironmentVariable(name, null);
		Engine.output = Console.Out;
	}

	protected static void Run(params string[] lines)
	{
		foreach (string line in lines) Host.Run(line);
	}

	protected static string TextOf(string name) { return Host.Find(name).GetComponent<Text>().text; }

	protected static bool Shown(string name) { return Host.Find(name) && Host.Find(name).activeInHierarchy; }

	/// <summary>Runs frames, each after the given action, until the output holds the text, at most the given game time; returns what was printed meanwhile.</summary>
	protected string WaitFor(string text, float seconds = 30, Action eachFrame = null)
	{
		int start = output.ToString().Length;
		for (float t = 0; t < seconds && output.ToString().IndexOf(text, start) < 0; t += Engine.frameTime)
		{
			if (eachFrame != null) eachFrame();
			Engine.Step();
		}
		Assert.Contains(text, output.ToString().Substring(start));
		return output.ToString().Substring(start);
	}

	/// <summary>Past the menu and the mode select into a game in normal mode.</summary>
	protected static void StartNormalGame()
	{
		Run("click OnStartClicked", "wait 0.1", "click OnNormalClicked", "click OnLevelClicked", "wait 0.1");
	}

	protected static GameplayManager Gameplay { get { return UnityEngine.Object.FindObjectOfType<GameplayManager>(); } }

	/// <summary>Turns the view with a sideways drag until it faces the side the monsters come from.</summary>
	protected static void FaceMonster()
	{
		float yaw = Mathf.DeltaAngle(Gameplay.KasperCamera.transform.rotation.eulerAngles.y, Gameplay.enemiesRoot.transform.rotation.eulerAngles.y);
		if (Mathf.Abs(yaw) >= 45) Run("drag " + Mathf.RoundToInt(yaw / 0.2f) + " 0");
	}

	/// <summary>Keeps facing the monsters' side until the attack hint shows, then, if asked, dodges it with the keys; returns whether it was low.</summary>
	protected bool Attack(bool dodge)
	{
		bool low = WaitFor("Hint", 30, FaceMonster).Contains("LowHint");
		if (dodge) Run(low ? "key Space" : "key LeftShift");
		return low;
	}
}
