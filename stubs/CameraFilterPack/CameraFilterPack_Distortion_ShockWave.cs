// Stand-in for CameraFilterPack's ShockWave distortion: a camera image effect that MainCamera
// switches on. There is no renderer here; it keeps only its on/off state (Behaviour.enabled).
using UnityEngine;

public class CameraFilterPack_Distortion_ShockWave : MonoBehaviour
{
}
