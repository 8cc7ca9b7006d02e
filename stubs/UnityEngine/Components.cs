// Stand-in for the plain stores among Unity's components and assets: sprites, particles, audio and
// mixers, canvas, text assets, URP 2D lights and shadows, volumes and tilemaps. Nothing is drawn or
// heard; each keeps what it is given.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public SpriteMaskInteraction maskInteraction;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { objName = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Sets isPlaying even with no clip and keeps it until Stop; Unity plays nothing without a
        /// clip and clears isPlaying when a non-looping clip ends.
        /// </summary>
        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public string sortingLayerName = "Default";
        public RenderMode renderMode;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        internal string path;
    }

    public class AudioMixer : Object
    {
        internal readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();

        /// <summary>Groups whose path ("Master", "Master/Music") starts with subPath, in the order they were added.</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath) => groups.Where(g => g.path.StartsWith(subPath)).ToArray();
    }
}

namespace UnityEngine.Rendering
{
    public class Volume : Behaviour { }
}

namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Behaviour { }

    public class ShadowCaster2D : Behaviour { }
}

namespace UnityEngine.Experimental.Rendering.Universal
{
    /// <summary>Marker: the scripts only name this namespace.</summary>
    public class PixelPerfectCamera { }
}

namespace UnityEngine.UIElements
{
    /// <summary>Marker: the scripts only name this namespace.</summary>
    public class VisualElement { }
}

namespace UnityEngine.UI.Extensions
{
    /// <summary>Marker: the scripts only name this namespace.</summary>
    public class UIExtensionsMarker { }
}

namespace UnityEngine.Tilemaps
{
    public class TileBase : Object { }

    public class Tile : TileBase { }

    public class GridLayout : Component
    {
        public Vector3 cellSize = Vector3.one;

        /// <summary>
        /// Ignores the transform's rotation and scale and any cell gap, which Unity's CellToWorld
        /// applies.
        /// </summary>
        public Vector3 CellToWorld(Vector3Int cell) => transform.position + new Vector3(cell.x * cellSize.x, cell.y * cellSize.y, cell.z * cellSize.z);
    }

    public class Grid : GridLayout { }

    public class Tilemap : Component
    {
        readonly Dictionary<(int, int, int), TileBase> tiles = new Dictionary<(int, int, int), TileBase>();

        public TileBase GetTile(Vector3Int position) => tiles.TryGetValue((position.x, position.y, position.z), out var t) ? t : null;

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null) tiles.Remove((position.x, position.y, position.z));
            else tiles[(position.x, position.y, position.z)] = tile;
        }

        /// <summary>min is the lowest occupied cell, max one past the highest on each axis.</summary>
        public BoundsInt cellBounds
        {
            get
            {
                // Recomputed tightly on each read; Unity's cellBounds does not shrink after tiles
                // are removed until CompressBounds is called.
                if (tiles.Count == 0) return new BoundsInt();
                var k = tiles.Keys;
                return new BoundsInt
                {
                    min = new Vector3Int(k.Min(c => c.Item1), k.Min(c => c.Item2), k.Min(c => c.Item3)),
                    max = new Vector3Int(k.Max(c => c.Item1) + 1, k.Max(c => c.Item2) + 1, k.Max(c => c.Item3) + 1)
                };
            }
        }

        public GridLayout layoutGrid
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (t.TryGetComponent(out GridLayout grid)) return grid;
                }
                return null;
            }
        }
    }
}
