// Stand-in of the Unity engine (namespace UnityEngine): values, settings, PlayerPrefs, WWW, media
// and devices, with the members that the scripts call. Settings come from Host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        /// <summary>
        /// Prints each float in its default format, as (1, 0.5, 0); Unity prints every component
        /// with a fixed count of decimals.
        /// </summary>
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    /// <summary>A rotation; it keeps the Euler angles it was made from beside its components.</summary>
    public struct Quaternion
    {
        public float x, y, z, w;
        Vector3 euler;

        public static Quaternion identity { get { return Euler(0, 0, 0); } }

        public static Quaternion Euler(float x, float y, float z)
        {
            double rx = x * Math.PI / 360, ry = y * Math.PI / 360, rz = z * Math.PI / 360;
            double cx = Math.Cos(rx), sx = Math.Sin(rx), cy = Math.Cos(ry), sy = Math.Sin(ry), cz = Math.Cos(rz), sz = Math.Sin(rz);
            Quaternion q = new Quaternion();
            q.x = (float)(sx * cy * cz + cx * sy * sz);
            q.y = (float)(cx * sy * cz - sx * cy * sz);
            q.z = (float)(cx * cy * sz - sx * sy * cz);
            q.w = (float)(cx * cy * cz + sx * sy * sz);
            q.euler = new Vector3(x, y, z);
            return q;
        }

        public Vector3 eulerAngles
        {
            // Gives back the angles passed to Euler, each wrapped into 0 to 360 (-90 gives 270),
            // and zeros for a quaternion not made by Euler; Unity derives them from x, y, z and w,
            // so a rotation can come back there as other, equal angles.
            get { return new Vector3(((euler.x % 360) + 360) % 360, ((euler.y % 360) + 360) % 360, ((euler.z % 360) + 360) % 360); }
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b) : this(r, g, b, 1) { }
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
        public override string ToString() { return string.Format("RGBA({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", r, g, b, a); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Mathf
    {
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Clamp01(float f) { return Math.Max(0, Math.Min(1, f)); }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Host.resources.TryGetValue(path, out GameObject g) ? g : null; }
        /// <summary>
        /// Does nothing here; Unity frees assets that nothing references and returns an
        /// AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public enum RuntimePlatform { WindowsEditor, OSXEditor, LinuxEditor, IPhonePlayer, Android }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum ScreenOrientation { Portrait, LandscapeLeft }

    public static class Screen
    {
        public static ScreenOrientation orientation { get; set; }
    }

    public static class Application
    {
        public static string persistentDataPath { get { return Host.persistentDataPath; } }
        public static NetworkReachability internetReachability { get { return Host.internetReachability; } }
        public static RuntimePlatform platform { get { return Host.platform; } }
        public static bool runInBackground { get; set; }
        /// <summary>The scene is built at the end of the frame.</summary>
        public static void LoadLevel(string name) { Host.requestScene(name); }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
        }
    }

    /// <summary>Kept in a file under persistentDataPath, one key a line, so a restart reads them.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void load()
        {
            values.Clear();
            if (!File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split('\t');
                values[Uri.UnescapeDataString(parts[0])] = Uri.UnescapeDataString(parts[1]);
            }
        }

        static void save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(file, values.Select(v => Uri.EscapeDataString(v.Key) + "\t" + Uri.EscapeDataString(v.Value)));
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static string GetString(string key) { return values.TryGetValue(key, out string v) ? v : ""; }
        public static int GetInt(string key) { return int.TryParse(GetString(key), out int i) ? i : 0; }
        /// <summary>
        /// Writes the whole file on every set and delete; Unity keeps changes in memory until
        /// PlayerPrefs.Save is called or the application quits.
        /// </summary>
        public static void SetString(string key, string value) { values[key] = value; save(); }
        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
        public static void DeleteKey(string key) { values.Remove(key); save(); }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>file:// reads a file; http:// fetches in the background until isDone.</summary>
    public class WWW
    {
        static HttpClient client = new HttpClient();
        Task<byte[]> fetch;
        public string error;

        public WWW(string url)
        {
            if (url.StartsWith("file://"))
            {
                string path = url.Substring("file://".Length);
                fetch = Task.FromResult(File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
                if (!File.Exists(path)) error = "Couldn't open file " + path;
            }
            else
            {
                fetch = client.GetByteArrayAsync(url);
            }
        }

        public bool isDone { get { return fetch.IsCompleted; } }

        public byte[] bytes
        {
            get
            {
                if (!fetch.IsCompletedSuccessfully) { error = error ?? fetch.Exception?.InnerException?.Message; return new byte[0]; }
                return fetch.Result;
            }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(8, 8);
                t.LoadImage(bytes);
                return t;
            }
        }

        /// <summary>Reads a PCM WAV file: its format, length and 16-bit samples.</summary>
        public AudioClip GetAudioClip(bool threeD, bool stream)
        {
            byte[] b = bytes;
            AudioClip clip = new AudioClip();
            if (b.Length < 44) return clip;
            clip.channels = BitConverter.ToInt16(b, 22);
            clip.frequency = BitConverter.ToInt32(b, 24);
            int bits = BitConverter.ToInt16(b, 34);
            int at = 12;
            while (at + 8 <= b.Length && System.Text.Encoding.ASCII.GetString(b, at, 4) != "data") at += 8 + BitConverter.ToInt32(b, at + 4);
            int size = at + 8 <= b.Length ? Math.Min(BitConverter.ToInt32(b, at + 4), b.Length - at - 8) : 0;
            clip.data = new float[size / (bits / 8)];
            for (int i = 0; bits == 16 && i < clip.data.Length; i++) clip.data[i] = BitConverter.ToInt16(b, at + 8 + 2 * i) / 32768f;
            return clip;
        }
    }

    public class WWWForm
    {
        public List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public List<(string name, byte[] data, string fileName)> files = new List<(string, byte[], string)>();

        public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value)); }
        public void AddField(string name, int value) { AddField(name, value.ToString()); }
        public void AddBinaryData(string name, byte[] data, string fileName) { files.Add((name, data, fileName)); }
    }

    /// <summary>Keeps the bytes it loads and hands them back when encoded.</summary>
    public class Texture2D : Object
    {
        byte[] data = new byte[0];
        public int width, height;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public bool LoadImage(byte[] bytes)
        {
            data = bytes;
            // A PNG gives its size in its header.
            if (bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
            {
                width = (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19];
                height = (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23];
            }
            // Reports success for any non-empty bytes, image or not; Unity returns false when it
            // can't decode the data.
            return bytes.Length > 0;
        }

        /// <summary>
        /// Hands back the loaded bytes unchanged, so a JPG comes out of EncodeToPNG still a JPG;
        /// Unity encodes the texture's pixels in the asked format.
        /// </summary>
        public byte[] EncodeToPNG() { return data; }
        public byte[] EncodeToJPG() { return data; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite("texture " + texture.width + "x" + texture.height);
        }
    }

    public class AudioClip : Object
    {
        public int channels = 1, frequency = 44100;
        internal float[] data = new float[0];
        public int samples { get { return data.Length / Math.Max(1, channels); } }
        public float length { get { return (float)samples / frequency; } }

        public bool GetData(float[] into, int offsetSamples)
        {
            Array.Copy(data, offsetSamples * channels, into, 0, Math.Min(into.Length, data.Length - offsetSamples * channels));
            return true;
        }
    }

    /// <summary>Plays a clip for its length in frame time.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        bool playing;
        float endTime;

        public bool isPlaying { get { return playing && Time.time < endTime; } }

        public void Play()
        {
            playing = clip != null;
            endTime = Time.time + (clip != null ? clip.length : 0);
        }

        public void Stop() { playing = false; }

        /// <summary>
        /// Plays nothing here; Unity plays the clip once at volumeScale beside the source's own
        /// clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    /// <summary>The device: it records silence of the asked length.</summary>
    public static class Microphone
    {
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            return new AudioClip { frequency = frequency, data = new float[lengthSec * frequency] };
        }

        public static void End(string deviceName) { }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
    }

    public class Canvas : Behaviour { }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction a in listeners.ToList()) a(); }
    }
}

namespace UnityEngine.SceneManagement
{
    // The scripts import this namespace and use none of it.
    public class Scene { }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public Sprite overrideSprite;
        float fill = 1;
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Slider : MonoBehaviour
    {
        float normalized;
        public float normalizedValue { get { return normalized; } set { normalized = Mathf.Clamp01(value); } }
    }

    /// <summary>Its text also shows in its Text component.</summary>
    public class InputField : MonoBehaviour
    {
        public Text textComponent;
        string value = "";
        public string text
        {
            get { return value; }
            set { this.value = value; if (textComponent != null) textComponent.text = value; }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public bool inertia = true;
    }

    public class Button : MonoBehaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}
