/*
 * Keeps the app-wide constants and static state that scenes share. SwitchToNormal turns VR off,
 * stores the target scene in nextScene and asks for SwitchToVRScene, whose manager loads nextScene
 * once VR is off.
 */
using UnityEngine;
using CoreX;

public static class ApplicationModel
{
	public const int xpStep = 100;

	public const string monster1ID = "monster1";
	public const string impMonsterID = "impMonster";
	public const string flyingMonsterID = "flyingMonster";
	public const string dogMonsterID = "dogMonster";

	public static string rateUsLink = "market://details?id=" + Application.identifier;

	// Scene that SwitchToVRScene loads once VR is off.
	public static string nextScene;
	public static bool modeSelectShown;

	public static void SwitchToNormal(string scene)
	{
		CxApi.VR.EnableVR (false);
		nextScene = scene;
		Application.LoadLevel ("SwitchToVRScene");
	}
}
