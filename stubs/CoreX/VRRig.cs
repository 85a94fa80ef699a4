// Stand-ins for the maker's SDK VR rig components (CoreX, not the SDK): placeholders the scenes hold; the head tracking itself is the engine stand-in's.
using UnityEngine;

public class UniversalVRViewer : MonoBehaviour { }

public class AccelFallBackCamera : MonoBehaviour
{
	public float deadZone;
}

public class GazeCrosshair : MonoBehaviour { }
