// Stand-in for UnityEngine's built-in components, assets and services (Camera, AudioSource,
// Animator, CharacterController, Rigidbody, colliders, Terrain, Mesh, renderers, ParticleSystem,
// Application, Resources, PlayerPrefs, Random, Debug): each holds its state plainly; nothing is
// rendered, played or simulated beyond what DESIGN.md lists.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { None, C, LeftShift }
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum Space { World, Self }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Sprite : Object { }
    public class RuntimeAnimatorController : Object { }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Color color = Color.white;

        public void SetColor(string propertyName, Color value)
        {
            colors[propertyName] = value;
            if (propertyName == "_Color") color = value;
        }
    }

    public class Mesh : Object
    {
        readonly List<int[]> submeshes = new List<int[]>();
        Vector3[] normalsValue = new Vector3[0];

        public Vector3[] normals { get { return (Vector3[])normalsValue.Clone(); } set { normalsValue = (Vector3[])value.Clone(); } }
        public int subMeshCount { get { return submeshes.Count; } }
        public int[] GetTriangles(int submesh) { return (int[])submeshes[submesh].Clone(); }
        /// <summary>
        /// A submesh index past the end grows the list here with empty submeshes, while Unity
        /// rejects an index at or beyond subMeshCount.
        /// </summary>
        public void SetTriangles(int[] triangles, int submesh)
        {
            while (submeshes.Count <= submesh) submeshes.Add(new int[0]);
            submeshes[submesh] = (int[])triangles.Clone();
        }
    }

    public class TerrainData : Object
    {
        public Vector3 size;
        float[,] heights = new float[0, 0];
        float[,,] alphamaps = new float[0, 0, 0];

        public int heightmapWidth { get { return heights.GetLength(1); } }
        public int heightmapHeight { get { return heights.GetLength(0); } }
        public int alphamapWidth { get { return alphamaps.GetLength(1); } }
        public int alphamapHeight { get { return alphamaps.GetLength(0); } }

        public float[,] GetHeights(int xBase, int yBase, int width, int height)
        {
            var result = new float[height, width];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++) result[y, x] = heights[yBase + y, xBase + x];
            return result;
        }
        public void SetHeights(int xBase, int yBase, float[,] values)
        {
            for (int y = 0; y < values.GetLength(0); y++)
                for (int x = 0; x < values.GetLength(1); x++) heights[yBase + y, xBase + x] = values[y, x];
        }
        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            var result = new float[height, width, alphamaps.GetLength(2)];
            for (int j = 0; j < height; j++)
                for (int i = 0; i < width; i++)
                    for (int l = 0; l < alphamaps.GetLength(2); l++) result[j, i, l] = alphamaps[y + j, x + i, l];
            return result;
        }
        public void SetAlphamaps(int x, int y, float[,,] map)
        {
            if (map.GetLength(2) != alphamaps.GetLength(2))
                throw new ArgumentException("X or Y base out of bounds. Setting up to " + map.GetLength(2) + " layers on a terrain of " + alphamaps.GetLength(2));
            for (int j = 0; j < map.GetLength(0); j++)
                for (int i = 0; i < map.GetLength(1); i++)
                    for (int l = 0; l < map.GetLength(2); l++) alphamaps[y + j, x + i, l] = map[j, i, l];
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                return Engine.AllObjects().Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }
    }

    public class AudioSource : Behaviour
    {
        float volumeValue = 1;
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        public float volume { get { return volumeValue; } set { volumeValue = Mathf.Clamp01(value); } }

        /// <summary>
        /// Playback never ends on its own in this stub, so isPlaying stays true after the clip's
        /// length has passed, unlike Unity.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1;

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool && (bool)v; }
        /// <summary>
        /// A trigger is stored as a plain true that nothing ever resets, and GetBool reads it,
        /// while Unity clears a trigger once a transition consumes it.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float ? (float)v : 0; }
        public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }
        public float GetLayerWeight(int layerIndex) { return layerWeights.TryGetValue(layerIndex, out float w) ? w : layerIndex == 0 ? 1 : 0; }
    }

    public class Collider : Behaviour { }
    public class BoxCollider : Collider { }
    public class SphereCollider : Collider { public float radius = 0.5f; }
    public class MeshCollider : Collider { public Mesh sharedMesh; }
    public class Collision { }

    public class CharacterController : Collider
    {
        public void Move(Vector3 motion)
        {
            transform.position += motion;
        }
        /// <summary>
        /// Move and SimpleMove ignore collisions here, SimpleMove adds no gravity and always
        /// returns true, while Unity's SimpleMove applies gravity and returns whether the
        /// controller is grounded.
        /// </summary>
        public bool SimpleMove(Vector3 speed)
        {
            transform.position += new Vector3(speed.x, 0, speed.z) * Time.deltaTime;
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>
        /// Force goes straight into velocity, ignoring mass and the physics step, while Unity
        /// divides Force and Impulse by the body's mass.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            velocity += mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? force : force * Time.deltaTime;
        }
    }

    public class MeshFilter : Component { public Mesh mesh; }
    public class Renderer : Behaviour { public Material material = new Material(); }
    public class MeshRenderer : Renderer { }

    public class Terrain : Behaviour { public TerrainData terrainData; }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isStopped { get { return !isPlaying; } }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class RectTransform : Transform { public Rect rect; }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        public static void LoadLevel(string name) { Engine.RequestScene(name); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestScene(name); }
        public static void Quit() { Engine.quit = true; }
    }

    public static class Resources
    {
        /// <summary>
        /// Only AudioClips read from .wav files beside the executable load here, and every other
        /// type gives null, while Unity loads any asset type from Resources folders.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".wav");
            if (typeof(T) != typeof(AudioClip) || !File.Exists(file)) return null;
            byte[] wav = File.ReadAllBytes(file);
            int byteRate = BitConverter.ToInt32(wav, 28);
            int pos = 12;
            while (pos + 8 <= wav.Length && System.Text.Encoding.ASCII.GetString(wav, pos, 4) != "data")
                pos += 8 + BitConverter.ToInt32(wav, pos + 4);
            int dataSize = pos + 8 <= wav.Length ? BitConverter.ToInt32(wav, pos + 4) : 0;
            return (T)(Object)new AudioClip { name = Path.GetFileName(path), length = (float)dataSize / byteRate };
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for the run and are never written to disk, while Unity keeps
        /// PlayerPrefs between sessions.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int ? (int)v : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string ? (string)v : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteKey(string key) { values.Remove(key); }
        internal static void DeleteAll() { values.Clear(); }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) { generator = new System.Random(seed); }
        public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
        public static float Range(float min, float max) { return min + generator.Next(0, 16777217) / 16777216f * (max - min); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }
}
