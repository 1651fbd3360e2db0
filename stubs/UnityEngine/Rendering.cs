// Stand-in for Unity's UnityEngine display and sound components: Camera, Canvas, CanvasGroup, SpriteRenderer, Sprite, Texture2D, AudioSource, AudioClip, GUI.
using System;
using System.Collections.Generic;
using UnityStub;

namespace UnityEngine
{
    public enum TextureFormat
    {
        ARGB32 = 5,
        DXT1 = 10,
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
    }

    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && go.tag == "MainCamera" && c.isActiveAndEnabled && !go.IsAsset)
                        return c;
                }
                return null;
            }
        }

        /// <summary>
        /// The position comes back unchanged here, with no projection through the camera as Unity
        /// does.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }

    public sealed class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Texture : Object
    {
        [SerializeField] int m_Width, m_Height;

        public int width => m_Width;
        public int height => m_Height;

        internal void SetSize(int w, int h)
        {
            m_Width = w;
            m_Height = h;
        }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            SetSize(width, height);
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
        {
        }

        internal static (int w, int h) ImageSize(byte[] b)
        {
            if (b != null && b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
                return ((b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19], (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23]);
            if (b != null && b.Length > 4 && b[0] == 0xFF && b[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < b.Length && b[i] == 0xFF)
                {
                    int marker = b[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                        return ((b[i + 7] << 8) | b[i + 8], (b[i + 5] << 8) | b[i + 6]);
                    i += 2 + ((b[i + 2] << 8) | b[i + 3]);
                }
            }
            return (8, 8);
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture;

        /// <summary>
        /// The rect and pivot are ignored, so the sprite only records its texture, unlike Unity's
        /// Sprite.Create.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        bool playing;

        /// <summary>
        /// Nothing here ever ends playback, so isPlaying stays true once Play has run, whereas
        /// Unity clears it when a clip that does not loop finishes.
        /// </summary>
        public bool isPlaying => playing;

        public void Play()
        {
            if (clip == null)
                return;
            playing = true;
        }

        /// <summary>
        /// Nothing is played and isPlaying is left as it was.
        /// </summary>
        public void PlayOneShot(AudioClip shot)
        {
        }
    }

    public sealed class GUIStyle
    {
        public int fontSize;
    }

    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) => Engine.GuiText(text);
        public static bool Button(Rect position, string text) => Engine.GuiButton(text);
    }

    public static class GUILayout
    {
        public static bool Button(string text) => Engine.GuiButton(text);
    }
}
