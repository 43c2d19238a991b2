// Stand-in for TextMesh Pro (TMPro), which can't be had here: a world text that keeps its state.
// Nothing is drawn; see README.md.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
        public float outlineWidth;
    }
}
