using System.Collections.Generic;

namespace GLib
{
    /// <summary>
    /// A map that keeps its keys in insertion order; reading an absent key gives default(V).
    /// </summary>
    public class FakeMap<K, V>
    {
        public List<K> m_keys = new List<K>();
        private readonly Dictionary<K, V> m_values = new Dictionary<K, V>();

        public V this[K key]
        {
            get
            {
                V value;
                return m_values.TryGetValue(key, out value) ? value : default(V);
            }
        }

        public void Put(K key, V value)
        {
            if (!m_values.ContainsKey(key))
            {
                m_keys.Add(key);
            }
            m_values[key] = value;
        }

        public bool ContainsKey(K key)
        {
            return m_values.ContainsKey(key);
        }
    }

    /// <summary>
    /// A tile position on a floor.
    /// </summary>
    public struct Vector2i
    {
        public static readonly Vector2i ZERO_VECTOR = new Vector2i(0, 0);

        public int x;
        public int y;

        public Vector2i(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }
}
