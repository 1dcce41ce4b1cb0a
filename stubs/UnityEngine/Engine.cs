// Stand-in for the Unity engine's own loop (not the engine): the host registers scene builders,
// loads scenes, runs frames of 0.02 s, presses keys and sends messages. No physics, rendering or
// sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float step = 0.02f;
        public static List<GameObject> objects = new List<GameObject>();
        public static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        public static string prefsFile = "PlayerPrefs.txt";
        public static HttpClient http = new HttpClient();
        internal static int frame;
        internal static KeyCode? pressed;
        internal static int? sceneToLoad;
        internal static AsyncOperation loading;
        static List<Routine> routines = new List<Routine>();

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
        }

        /// <summary>
        /// Realtime here is the frame count times 0.02 s rather than wall-clock time as in Unity,
        /// so WaitForSecondsRealtime ends after a fixed number of frames.
        /// </summary>
        internal static double realtime => frame * (double)step;

        // An object that no scene holds: a prefab, for Instantiate.
        public static GameObject Prefab(string name) => new GameObject(name) { asset = true };

        /// <summary>
        /// This matches only an exact name, unlike Unity's GameObject.Find, which also takes a path
        /// with slashes.
        /// </summary>
        public static GameObject Find(string name) => objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public static void LoadScene(int index)
        {
            objects.Where(g => g.transform.parent is null && !g.kept && !g.asset).ToList().ForEach(Object.Destroy);
            scenes[index]();
            Wake(objects);
        }

        public static void Press(KeyCode key) => pressed = key;

        public static void Run(float seconds)
        {
            for (var i = 0; i < Math.Round(seconds / step); i++) Frame();
        }

        public static void Frame()
        {
            frame++;
            if (sceneToLoad is int index)
            {
                sceneToLoad = null;
                LoadScene(index);
            }
            if (loading != null)
            {
                var operation = loading;
                operation.progress = 0.9f;
                if (operation.allowSceneActivation)
                {
                    loading = null;
                    LoadScene(operation.scene);
                    operation.progress = 1f;
                    operation.isDone = true;
                }
            }
            Wake(objects);
            foreach (var script in Scripts(objects).Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
            Scripts(objects).ForEach(s => Send(s, "Update"));
            Scripts(objects).ForEach(s => Send(s, "LateUpdate"));
            foreach (var routine in routines.ToList())
            {
                // Routines resume after LateUpdate here, whereas Unity resumes most coroutines
                // after Update and before LateUpdate.
                if (routine.frame < frame && Ready(routine.body.Current)) Resume(routine);
            }
            pressed = null;
        }

        // OnApplicationQuit to every active script, then every object is gone.
        public static void Quit()
        {
            objects.Where(g => g.activeInHierarchy).ToList().ForEach(g => Send(g, "OnApplicationQuit"));
            objects.ToList().ForEach(Object.Destroy);
            routines.Clear();
            sceneToLoad = null;
            loading = null;
        }

        // Calls the method on each of the object's components that has it, as Unity's SendMessage;
        // text arguments are converted to the parameters' types.
        public static object Send(GameObject target, string message, params object[] args)
        {
            object result = null;
            foreach (var component in target.GetComponents<Component>()) result = Send(component, message, args) ?? result;
            return result;
        }

        static object Send(Component target, string message, params object[] args)
        {
            var method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // A missing method or a wrong argument count is ignored silently here, whereas Unity's
            // SendMessage logs an error when there is no receiver.
            if (method == null || method.GetParameters().Length != args.Length || !target || !target.gameObject.activeInHierarchy)
            {
                return null;
            }
            var values = method.GetParameters().Select((p, i) =>
                args[i] is string text && p.ParameterType != typeof(string) ? Convert.ChangeType(text, p.ParameterType, CultureInfo.InvariantCulture) : args[i]);
            try
            {
                return method.Invoke(target, values.ToArray());
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
                return null;
            }
        }

        internal static void Wake(IEnumerable<GameObject> from)
        {
            foreach (var script in Scripts(from).Where(s => !s.awoken))
            {
                script.awoken = true;
                Send(script, "Awake");
            }
        }

        internal static GameObject Copy(GameObject original, GameObject parent)
        {
            var copy = new GameObject(original.name, parent) { activeSelf = original.activeSelf };
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (var component in original.components.Where(c => c is not Transform))
            {
                var clone = component.Clone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour script) script.awoken = script.started = false;
                copy.components.Add(clone);
            }
            original.transform.children.ForEach(child => Copy(child.gameObject, copy));
            return copy;
        }

        internal static void Resume(Routine routine)
        {
            routines.Remove(routine);
            if (!routine.owner || !routine.owner.gameObject.activeInHierarchy) return;
            routine.frame = frame;
            try
            {
                if (!routine.body.MoveNext()) return;
            }
            catch (Exception e)
            {
                LogException(e);
                return;
            }
            routines.Add(routine);
        }

        static bool Ready(object instruction) => instruction switch
        {
            WaitForSecondsRealtime wait => realtime >= wait.until - 1e-6,
            WWW www => www.isDone,
            AsyncOperation operation => operation.isDone,
            _ => true
        };

        static List<MonoBehaviour> Scripts(IEnumerable<GameObject> from) =>
            from.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList();

        static void LogException(Exception e) => Debug.Log(e.GetType().Name + ": " + e.Message);
    }
}
