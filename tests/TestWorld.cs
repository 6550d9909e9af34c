/*
 * Gives tests a fresh game world. Start loads a database file and replaces the state of the game's
 * singletons with new, empty state. WriteDatabase lets a test edit a copy of the shipped database
 * and pass the returned path to Start. Test parallelization is disabled because every test shares
 * these singletons.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using GLib;
using Lopital;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Lopital.Tests
{
    /// <summary>
    /// Loads the shipped database and puts the game's singletons back to a new game.
    /// </summary>
    public static class TestWorld
    {
        public static readonly string DatabasePath = Path.Combine(AppContext.BaseDirectory, "Data", "Database.xml");

        public static void Start(string databasePath = null)
        {
            // The database must load first, because the departments below are built from its
            // entries.
            Database.Instance.Load(databasePath ?? DatabasePath);
            Hospital.Instance.m_floors = new List<Floor> { new Floor(0, new Vector2i(20, 20)) };
            // Creates one Department per department entry, in the order the database returns them.
            Hospital.Instance.m_departments = Database.Instance.GetEntries<GameDBDepartment>().ConvertAll(department => new Department(department));
            Hospital.Instance.m_state = new HospitalState();
            InsuranceManager.Instance.m_state = new InsuranceState();
            TutorialController.Instance.m_state = new TutorialState();
            NotificationManager.GetInstance().m_messages.Clear();
            PlayerStatistics.Instance.m_statistics.Clear();
            DayTime.Instance.m_state = new DayTimeState();
            SettingsManager.Instance.m_gameSettings = new GameSettings();
            HiringManager.Instance.m_shift = Shift.DAY;
            HiringManager.Instance.m_workspace = null;
            HiringManager.Instance.HiredCharacter = null;
            HiringManager.Instance.Reset();
        }

        /// <summary>
        /// Writes a changed copy of the shipped database to a temporary file and returns its path.
        /// </summary>
        public static string WriteDatabase(Action<XDocument> change)
        {
            XDocument document = XDocument.Load(DatabasePath);
            // The change edits the in-memory document before it is saved.
            change(document);
            // A new GUID per call keeps tests from overwriting each other's files; nothing here
            // deletes them.
            string path = Path.Combine(Path.GetTempPath(), "Database-" + Guid.NewGuid() + ".xml");
            document.Save(path);
            return path;
        }
    }
}
