// Stand-in for Unity's standard-assets image effects: post-processing is the renderer's and is not
// rebuilt, so these are empty scripts that ChangeCamera switches on and off.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Tonemapping : MonoBehaviour { }

    public class ColorCorrectionCurves : MonoBehaviour { }
}
