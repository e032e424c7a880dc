// Stand-in for Unity's UnityEngine.Tilemaps and audio: Tilemap, TileBase, Tile, ITilemap, AudioSource, AudioClip, AudioListener, AudioMixer.
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
    /// <summary>
    /// Imitates Unity's tilemap and audio types as plain data. Tiles live in a dictionary keyed by
    /// cell, and audio only records flags and clips.
    /// </summary>
    public abstract class TileBase : Object
    {
        public virtual void RefreshTile(Vector3Int position, ITilemap tilemap) => tilemap.RefreshTile(position);
    }

    public class Tile : TileBase
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ITilemap
    {
        internal Tilemap map;
        public TileBase GetTile(Vector3Int position) => map?.GetTile(position);
        public T GetTile<T>(Vector3Int position) where T : TileBase => GetTile(position) as T;
        /// <summary>
        /// Does nothing here, whereas Unity redraws the tile at that cell.
        /// </summary>
        public void RefreshTile(Vector3Int position) { }
    }

    public class GridLayout : Behaviour
    {
        public Vector3 cellSize = Vector3.one;
        public Vector3Int WorldToCell(Vector3 world)
        {
            var p = transform.InverseTransformPoint(world);
            return new Vector3Int(Mathf.FloorToInt(p.x / cellSize.x), Mathf.FloorToInt(p.y / cellSize.y), 0);
        }
        public Vector3 CellToWorld(Vector3Int cell) => transform.TransformPoint(new Vector3(cell.x * cellSize.x, cell.y * cellSize.y, 0));
    }

    public class Grid : GridLayout { }

    public class Tilemap : GridLayout
    {
        readonly Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();
        public Color color = Color.white;
        public TileBase GetTile(Vector3Int position) => tiles.TryGetValue(position, out var t) && t != null ? t : null;
        public T GetTile<T>(Vector3Int position) where T : TileBase => GetTile(position) as T;
        public bool HasTile(Vector3Int position) => GetTile(position) != null;
        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null) tiles.Remove(position); else tiles[position] = tile;
            tile?.RefreshTile(position, new ITilemap { map = this });
        }
        public void ClearAllTiles() => tiles.Clear();
        public Vector3 GetCellCenterWorld(Vector3Int cell) => CellToWorld(cell) + new Vector3(cellSize.x / 2, cellSize.y / 2, 0);
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
        public bool ClearFloat(string name) => values.Remove(name);
    }
}

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute, playOnAwake = true;
        public float volume = 1f, pitch = 1f;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        [System.NonSerialized] bool playing;
        [System.NonSerialized] internal AudioClip lastOneShot;
        public bool isPlaying => playing;
        /// <summary>
        /// No sound plays: Play only sets the playing flag when a clip is assigned, and PlayOneShot
        /// only records the clip and ignores volumeScale.
        /// </summary>
        public void Play() => playing = clip != null;
        public void Stop() => playing = false;
        public void Pause() => playing = false;
        public void PlayOneShot(AudioClip clip) => lastOneShot = clip;
        public void PlayOneShot(AudioClip clip, float volumeScale) => lastOneShot = clip;
    }
}
