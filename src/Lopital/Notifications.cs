using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using GLib;

namespace Lopital
{
    /// <summary>
    /// The messages shown to the player.
    /// </summary>
    public class NotificationManager
    {
        private static readonly NotificationManager sm_instance = new NotificationManager();

        public static NotificationManager GetInstance()
        {
            return sm_instance;
        }

        public List<Notification> m_messages = new List<Notification>();

        public void AddMessage(Entity entity, string type, string text, string detail, string detail2, int icon, int x, int y, int floorIndex, Entity focus, string soundEvent)
        {
            m_messages.Add(new Notification { m_type = type, m_text = text, m_icon = icon, m_soundEvent = soundEvent });
        }
    }

    public class Notification
    {
        public string m_type;
        public string m_text;
        public int m_icon;
        public string m_soundEvent;
    }

    /// <summary>
    /// Localized texts by id, read from Data/StringTable.xml beside the program.
    /// </summary>
    public class StringTable
    {
        private static StringTable sm_instance;
        private readonly Dictionary<string, string> m_texts;

        private StringTable(string path)
        {
            m_texts = XDocument.Load(path).Root.Elements("String").ToDictionary(element => element.Attribute("ID").Value, element => element.Value);
        }

        public static StringTable GetInstance()
        {
            if (sm_instance == null)
            {
                sm_instance = new StringTable(Path.Combine(System.AppContext.BaseDirectory, "Data", "StringTable.xml"));
            }
            return sm_instance;
        }

        /// <summary>
        /// The text with that id, its {0}, {1}... filled from the parameters; the id itself when
        /// there is no such text.
        /// </summary>
        public string GetLocalizedText(string id, string[] parameters)
        {
            string text;
            return m_texts.TryGetValue(id, out text) ? string.Format(text, parameters) : id;
        }
    }

    /// <summary>
    /// What level scripts may ask of the map.
    /// </summary>
    public class MapScriptInterface
    {
        private static readonly MapScriptInterface sm_instance = new MapScriptInterface();

        public static MapScriptInterface Instance
        {
            get
            {
                return sm_instance;
            }
        }

        /// <summary>
        /// A random tile of the ground floor.
        /// </summary>
        public Vector2i GetRandomSpawnPosition()
        {
            Floor floor = Hospital.Instance.GetGroundFloor();
            return new Vector2i(UnityEngine.Random.Range(0, floor.m_size.x), UnityEngine.Random.Range(0, floor.m_size.y));
        }
    }
}
