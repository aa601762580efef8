// Stand-in for Unity's platform services: Application, Input, Screen, Camera, Debug, JsonUtility,
// PlayerPrefs and WWW. Input is fed by the host; WWW does a real HTTP GET.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        /// <summary>
        /// The data folder; the host sets it from its setting.
        /// </summary>
        public static string persistentDataPath { get; set; }

        public static bool isMobilePlatform { get { return false; } }

        public static NetworkReachability internetReachability
        {
            get { return NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }
    }

    public enum KeyCode
    {
        Escape
    }

    public enum TouchPhase
    {
        Ended
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>
    /// Mouse and keys as the host sets them; no touches on this platform.
    /// </summary>
    public static class Input
    {
        static bool _button;
        static bool _released;
        static KeyCode? _key;

        public static Vector3 mousePosition { get; set; }

        public static int touchCount { get { return 0; } }

        public static Touch[] touches { get { return new Touch[0]; } }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && _button;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && _released;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _key == key;
        }

        /// <summary>
        /// Host: the left button goes down or up.
        /// </summary>
        public static void SetMouseButton(bool down)
        {
            _released = _button && !down;
            _button = down;
        }

        /// <summary>
        /// Host: a key pressed for the next frame.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            _key = key;
        }

        internal static void EndFrame()
        {
            _released = false;
            _key = null;
        }
    }

    public static class Screen
    {
        public static int width { get { return 1920; } }

        public static int height { get { return 1080; } }
    }

    /// <summary>
    /// An orthographic camera: orthographicSize world units from the centre to the top of the screen.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float nearClipPlane = 0.3f;

        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(); } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2 * orthographicSize / Screen.height;
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x - Screen.width / 2f) * unitsPerPixel, centre.y + (position.y - Screen.height / 2f) * unitsPerPixel, centre.z + position.z);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    /// <summary>
    /// Public fields of serializable classes, as Unity's serializer writes them.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver
            {
                Modifiers = { info => RemoveProperties(info) }
            }
        };

        static void RemoveProperties(JsonTypeInfo info)
        {
            foreach (JsonPropertyInfo property in info.Properties.Where(p => p.AttributeProvider is System.Reflection.PropertyInfo).ToList())
            {
                info.Properties.Remove(property);
            }
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, Options);
        }

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), Options);
        }
    }

    /// <summary>
    /// Saved values, kept in a file in the data folder.
    /// </summary>
    public static class PlayerPrefs
    {
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, int> Load()
        {
            return File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath)) : new Dictionary<string, int>();
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Load().TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> values = Load();
            values[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }
    }

    /// <summary>
    /// An HTTP GET; a coroutine that yields it resumes on a later frame, once it is done.
    /// </summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient Client = new HttpClient();

        readonly Task<(byte[], string)> _request;

        public WWW(string url)
        {
            _request = Get(url);
        }

        static async Task<(byte[], string)> Get(string url)
        {
            try
            {
                using HttpResponseMessage response = await Client.GetAsync(url);
                byte[] body = await response.Content.ReadAsByteArrayAsync();
                return (body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
            }
            catch (Exception e)
            {
                return (new byte[0], e.GetBaseException().Message);
            }
        }

        internal void Wait()
        {
            _request.Wait();
        }

        public byte[] bytes { get { return _request.Result.Item1; } }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public string error { get { return _request.Result.Item2; } }

        public void Dispose()
        {
        }
    }
}
