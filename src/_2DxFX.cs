/*
 * Holds one static flag, ActiveShadow, which starts true.
 */
using UnityEngine;

public class _2DxFX: MonoBehaviour {
    public static   bool         ActiveShadow = true;
}
