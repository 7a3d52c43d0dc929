using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityStandIn;

namespace Player
{
    // Blank placeholder art: named materials, textures and sound clips with a length.
    public static class Art
    {
        // Music the scripts play by name, with a length in seconds (the quiz lasts one song).
        public static readonly Dictionary<string, float> Music = new Dictionary<string, float>
        {
            { "MainTitle", 120f }, { "Gameplay", 240f }, { "Failure", 8f }, { "Victory", 8f }, { "NoMusic", 1f },
        };

        // One-shot sounds the scripts play by name.
        public static readonly string[] OneShots =
        {
            "Caught", "TeacherSurprisedGasp", "50-speech1", "51-speech2", "52-speech3", "53-speech4",
            "60-peerforward", "61-back", "70-wipeglasses", "Bubbles", "ChairCreak", "ChairSqueak",
            "EraserThrow", "NedSqueak", "PaperShuffle", "PencilSelfErase", "PencilSelfScribble",
            "StartGame", "StudentAngry", "StudentAnnoyed", "StudentRaiseHand", "TeacherAngrilyAccusing",
            "TeacherFocus", "TeacherHelpingStudent", "TeacherWritingAngry",
            "54-speech5", "55-speech6", "TeacherWritingBoard",
        };

        public static readonly string[] Loops = { "StudentClassChatter", "TeacherAngrilyWalking" };

        static readonly Dictionary<string, Material> Materials = new Dictionary<string, Material>();

        public static Material Material(string name)
        {
            if (!Materials.TryGetValue(name, out Material m) || m == null)
                Materials[name] = m = new Material(Shader.Find("Standard")) { name = name };
            return m;
        }

        // A hand-drawn image's four flicker frames.
        public static Material[] Frames(string name)
        {
            return Enumerable.Range(0, 4).Select(i => Material(name + "_" + i)).ToArray();
        }

        public static AudioClip Clip(string name, float length) { return AudioClip.Create(name, length); }

        // A sound prefab: an object whose source plays its clip once (or loops).
        public static GameObject SoundPrefab(string name, float length, bool loop = false)
        {
            GameObject go = Engine.CreatePrefab(name);
            AudioSource a = go.AddComponent<AudioSource>();
            a.clip = Clip(name, length);
            a.loop = loop;
            a.playOnAwake = true;
            return go;
        }

        public static GameObject Prefab(string name) { return Engine.CreatePrefab(name); }

        public static RenderTexture RenderTexture(string name) { return new RenderTexture(256, 256, 16) { name = name }; }

        public static Texture2D Texture(string name) { return new Texture2D(64, 64) { name = name }; }
    }
}
