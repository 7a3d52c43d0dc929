/*
 * Creates NumberOfNPC objects at the origin, each showing a yellow "@" at size 96, to compare the
 * two text systems. A SpawnType of 0 uses TextMeshPro components. Any other value uses legacy
 * TextMesh with TheFont, whose material must also be given to the renderer for the glyphs to draw.
 */
using UnityEngine;

namespace TMPro.Examples {
    public class Benchmark03 : MonoBehaviour {

        public int SpawnType = 0;
        public Font TheFont;
        public int NumberOfNPC = 12;

        void Awake() {
        }

        // Use this for initialization
        void Start() {

            if (SpawnType == 0) {
                for (int i = 0; i < NumberOfNPC; i++) {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMeshPro floatingText = go.AddComponent<TextMeshPro>();

                    floatingText.fontSize = 96;
                    floatingText.text = "@";

                    floatingText.color = new Color32(255, 255, 0, 255);
                }
            }
            else {
                for (int i = 0; i < NumberOfNPC; i++) {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMesh floatingText = go.AddComponent<TextMesh>();
                    // A TextMesh only renders with its font's material on the renderer, so this is
                    // set along with the font itself.
                    floatingText.GetComponent<Renderer>().sharedMaterial = TheFont.material;

                    floatingText.font = TheFont;
                    floatingText.anchor = TextAnchor.MiddleCenter;
                    floatingText.fontSize = 96;
                    floatingText.color = new Color32(255, 255, 0, 255);
                    floatingText.text = "@";

                }
            }

        }
    }
}
