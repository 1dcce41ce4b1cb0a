// Stand-in for the Unity engine's services (not the engine): time, log, PlayerPrefs in a text
// file, the application, the web, input, audio flags, a camera's projection, colliders, yield
// instructions and the inspector's attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime => Engine.step * timeScale;
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard output rather than to Unity's log, so anything that redirects Console
        /// reads every message back.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
    }

    // Kept in Engine.prefsFile, one "key<TAB>value" a line, written on every Set.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string file;

        static Dictionary<string, string> Values()
        {
            if (file != Engine.prefsFile)
            {
                file = Engine.prefsFile;
                values = File.Exists(file)
                    ? File.ReadLines(file).Select(l => l.Split('\t', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
                    : new Dictionary<string, string>();
            }
            return values;
        }

        static void Set(string key, string value)
        {
            Values()[key] = value;
            File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
        }

        public static int GetInt(string key, int defaultValue) => Values().TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static string GetString(string key, string defaultValue) => Values().TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => Set(key, value);
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        // Set by the host, as Unity's player settings hold it.
        public static string identifier;

        /// <summary>
        /// Worked out once, when the class is first used, from whether any non-loopback interface
        /// is up, and writable; Unity's is a read-only property that reflects the current state.
        /// </summary>
        public static NetworkReachability internetReachability = NetworkInterface.GetAllNetworkInterfaces()
            .Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
            ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

        /// <summary>
        /// Only logs the address, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
    }

    // A GET through Engine.http; done when it has answered or failed.
    public class WWW : IDisposable
    {
        Task<string> request;

        public WWW(string url)
        {
            request = Task.Run(() => Engine.http.GetStringAsync(url));
        }

        public bool isDone => request.IsCompleted;
        public string error => request.IsFaulted ? request.Exception.InnerException.Message : null;
        public string text => request.IsCompletedSuccessfully ? request.Result : "";

        public void Dispose() => request.Dispose();
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.pressed == key;
    }

    public class AudioSource : Component
    {
        public bool isPlaying;

        /// <summary>
        /// Only sets the flag; unlike Unity, no sound plays.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class Camera : Component
    {
        public float fieldOfView = 60, aspect = 16f / 9;

        /// <summary>
        /// Takes any camera object found, unlike Unity, which takes the first enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();

        // Perspective projection from the camera's transform; z is the depth in front of it.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var height = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2) * local.z;
            return new Vector3(0.5f + local.x / (height * aspect) / 2, 0.5f + local.y / height / 2, local.z);
        }
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public class Renderer : Component
    {
        public Bounds bounds;
    }

    public class Collider : Component
    {
    }

    public class SphereCollider : Collider
    {
        public float radius;
    }

    public class WaitForEndOfFrame
    {
    }

    // Counted on the engine's simulated clock, whatever Time.timeScale is.
    public class WaitForSecondsRealtime
    {
        internal double until;

        public WaitForSecondsRealtime(float time)
        {
            until = Engine.realtime + time;
        }
    }

    public class AsyncOperation
    {
        internal int scene;
        public float progress;
        public bool allowSceneActivation = true, isDone;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class HideInInspector : Attribute
    {
    }

    public class SerializeField : Attribute
    {
    }
}
