using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

/// <summary>
/// The game database: every entry of the loaded database file, looked up by type and id.
/// </summary>
public class Database
{
    private static readonly Database sm_instance = new Database();
    private List<DatabaseEntry> m_entries = new List<DatabaseEntry>();

    public static Database Instance
    {
        get
        {
            return sm_instance;
        }
    }

    /// <summary>
    /// Replaces all entries with those of one database file.
    /// </summary>
    public void Load(string path)
    {
        using (FileStream stream = File.OpenRead(path))
        {
            m_entries = ((DatabaseFile)new XmlSerializer(typeof(DatabaseFile)).Deserialize(stream)).m_entries;
        }
    }

    /// <summary>
    /// Returns the entry of that type with that id, or null when there is none.
    /// </summary>
    public T GetEntry<T>(string id) where T : DatabaseEntry
    {
        return m_entries.OfType<T>().FirstOrDefault(entry => entry.DatabaseID == id);
    }

    /// <summary>
    /// Returns every entry of that type, in file order.
    /// </summary>
    public List<T> GetEntries<T>() where T : DatabaseEntry
    {
        return m_entries.OfType<T>().ToList();
    }
}

/// <summary>
/// Base of every database entry.
/// </summary>
public class DatabaseEntry
{
    [XmlAttribute("ID")]
    public string DatabaseID;
}

/// <summary>
/// A reference to a database entry by its id, resolved against the database loaded now.
/// </summary>
public class GameDBPointer<T> where T : DatabaseEntry
{
    [XmlAttribute]
    public string XmlID;

    public GameDBPointer()
    {
    }

    public GameDBPointer(string xmlID)
    {
        XmlID = xmlID;
    }

    /// <summary>
    /// The entry with this id in the database loaded now, or null.
    /// </summary>
    public T Entry
    {
        get
        {
            return Database.Instance.GetEntry<T>(XmlID);
        }
    }

    /// <summary>
    /// True when the id no longer resolves in the database loaded now.
    /// </summary>
    public bool IsDeleted
    {
        get
        {
            return Entry == null;
        }
    }

    public static implicit operator GameDBPointer<T>(T entry)
    {
        return entry == null ? null : new GameDBPointer<T>(entry.DatabaseID);
    }

    public static implicit operator T(GameDBPointer<T> pointer)
    {
        return pointer == null ? null : pointer.Entry;
    }

    public override bool Equals(object obj)
    {
        return obj is GameDBPointer<T> other && other.XmlID == XmlID;
    }

    public override int GetHashCode()
    {
        return XmlID == null ? 0 : XmlID.GetHashCode();
    }
}
