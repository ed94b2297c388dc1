// Stand-in for the glow image effect and the radar HUD on the main camera: the game only switches them on and off.
using UnityEngine;

public class GlowEffect : MonoBehaviour
{
}

public class RadarSystem : MonoBehaviour
{
}
