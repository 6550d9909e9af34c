// Stand-in for the Unity engine (UnityEngine), which is not rebuilt here: just the members the
// game's scripts call, enough for them to run in a console program and in tests.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of the scripts attached to a GameObject.
    /// </summary>
    public class MonoBehaviour
    {
        public GameObject gameObject;
    }

    /// <summary>
    /// A scene object holding components; inactive objects receive no messages.
    /// </summary>
    public class GameObject
    {
        public string name;
        private readonly List<MonoBehaviour> m_components = new List<MonoBehaviour>();
        private bool m_active = true;

        public GameObject(string name)
        {
            this.name = name;
        }

        public bool activeSelf
        {
            get { return m_active; }
        }

        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T component = new T();
            component.gameObject = this;
            m_components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (MonoBehaviour component in m_components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }

        public void SetActive(bool value)
        {
            m_active = value;
        }

        /// <summary>
        /// Calls the named method on each component that has it, as the engine does for Start and
        /// Update; does nothing while the object is inactive.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (MonoBehaviour component in m_components.ToArray())
            {
                if (!m_active)
                {
                    return;
                }
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                method?.Invoke(component, null);
            }
        }
    }

    public class Texture
    {
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ", " + z + ")";
        }
    }

    /// <summary>
    /// No browser here: the URL is printed.
    /// </summary>
    public static class Application
    {
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }
    }

    public static class Random
    {
        private static readonly System.Random sm_random = new System.Random();

        /// <summary>
        /// Integer range, upper bound excluded (returns min when the range is empty).
        /// </summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : sm_random.Next(min, max);
        }

        /// <summary>
        /// Float range, both bounds included.
        /// </summary>
        public static float Range(float min, float max)
        {
            return min + (float)sm_random.NextDouble() * (max - min);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> m_listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction listener in m_listeners.ToArray())
            {
                listener();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public UnityEngine.Events.UnityEvent onClick = new UnityEngine.Events.UnityEvent();
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Empty: the scripts only import this namespace.
    /// </summary>
    public static class SceneManager
    {
    }
}
