// Stand-in for Unity's VR support (UnityEngine.VR, not Unity): the headset is the host's `look` command.
namespace UnityEngine.VR
{
	public static class VRSettings
	{
		public static bool enabled;
	}

	/// <summary>While VR is on, the main camera follows the head's rotation relative to the last recentre.</summary>
	public static class InputTracking
	{
		public static Quaternion head = Quaternion.identity;
		internal static Quaternion center = Quaternion.identity;

		public static void Recenter() { center = head; }
	}
}
