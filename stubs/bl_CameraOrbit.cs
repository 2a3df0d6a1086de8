// Stand-in for an asset-store orbit camera script: ChangeCamera only switches it on and off
// (enabled), so it is an empty script.
using UnityEngine;

public class bl_CameraOrbit : MonoBehaviour { }
