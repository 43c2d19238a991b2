// Stand-in for the 2DxFX plasma rainbow shader effect, which can't be had here: a behaviour that
// can be enabled. Nothing is drawn; see README.md.
using UnityEngine;

public class _2dxFX_PlasmaRainbow : MonoBehaviour
{
}
