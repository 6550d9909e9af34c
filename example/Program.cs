// The start: does the host's part (the engine's and the rest of the game's) and runs each part of the scripts once.
using System;
using System.IO;
using System.Linq;
using GLib;
using Lopital;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        string databasePath = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "Data", "Database.xml");
        Database.Instance.Load(databasePath);
        // One 20 by 20 ground floor is added before any hiring, because hired staff and event
        // patients are placed on it.
        Hospital.Instance.m_floors.Add(new Floor(0, new Vector2i(20, 20)));
        // Each department entry in the database becomes one hospital department. The hire below
        // finds its department here by type.
        Hospital.Instance.m_departments = Database.Instance.GetEntries<GameDBDepartment>().ConvertAll(department => new Department(department));
        // Pools are generated only after departments exist.
        HiringManager.Instance.GenerateAllAvailableCharacters();
        PrintPools("Generated hiring pools");

        Console.WriteLine("== 1. Banner panel");
        GameObject button = new GameObject("BannerButton");
        button.AddComponent<Button>();
        GameObject banner = new GameObject("BannerPanel");
        BannerPanelController controller = banner.AddComponent<BannerPanelController>();
        controller.m_tweakable = "TWEAKABLE_HIDE_SPRING_BANNER";
        controller.m_link = "https://example.org/spring-update";
        controller.m_button = button;
        // Start is sent first, then three Update frames. The click below should add one analytics
        // event.
        banner.SendMessage("Start");
        for (int frame = 0; frame < 3; frame++)
        {
            banner.SendMessage("Update");
        }
        button.GetComponent<Button>().onClick.Invoke();
        Console.WriteLine("Banner active after 3 frames: " + banner.activeSelf + "; analytics events: " + AnalyticsManager.Instance.m_events.Count);

        Console.WriteLine("== 2. Hire");
        GameDBDepartment traumatology = Database.Instance.GetEntry<GameDBDepartment>("DPT_TRAUMATOLOGY");
        AvailableCharacters pool = HiringManager.Instance.m_availableCharacters[traumatology];
        // The first normal doctor of the traumatology pool is hired. The printed count afterwards
        // shows the list refilled.
        Entity doctor = pool.m_availableNormalDoctors[0];
        // Hire reads the character, workspace and shift from the manager, so they are set before
        // the call.
        HiringManager.Instance.HiredCharacter = doctor;
        HiringManager.Instance.m_workspace = new TileObject(Database.Instance.GetEntry<GameDBRoomType>("ROOM_TYPE_ON_CALL_ROOM"));
        HiringManager.Instance.m_shift = Shift.NIGHT;
        // The doctor is placed at tile (4, 7) on the ground floor.
        HiringManager.Instance.Hire(Hospital.Instance.m_departments.Find(department => department.GetDepartmentType() == traumatology), Hospital.Instance.GetGroundFloor(), new Vector2i(4, 7));
        EmployeeState employee = doctor.GetComponent<EmployeeComponent>().m_state;
        Console.WriteLine("Hired " + employee.m_employeeType + " level " + employee.m_level + ", shift " + employee.m_shift + ", floor " + employee.m_workPlaceFloorIndex
            + ", coat " + doctor.GetComponent<AnimModelComponent>().m_state.m_clothes.m_colorClothesCoat + "; doctors for hire now: " + pool.m_availableNormalDoctors.Count);

        Console.WriteLine("== 3. Day start, save and load");
        // The clock moves to half an hour past midnight. At h hours, 24 - h + 0.5 in-game hours
        // are converted to real seconds, so 10 h gives 14.5 h and the clock lands at 0.5 h of the
        // next day.
        DayTime.Instance.Update(DayTime.Instance.IngameTimeHoursToRealTimeSeconds(24f - DayTime.Instance.GetDayTimeHours() + 0.5f));
        Console.WriteLine("Day " + DayTime.Instance.m_state.m_day + ", " + DayTime.Instance.GetDayTimeHours() + " h");
        PrintPools("Before save");
        // The save of all pools is loaded straight back. The sizes printed after loading should
        // match those printed before saving.
        EntityListSave save = HiringManager.Instance.CreateEntityListSave();
        HiringManager.Instance.Load(save, Hospital.Instance.GetGroundFloor());
        PrintPools("After load");

        Console.WriteLine("== 4. Events");
        EventScriptCrash crash = new EventScriptCrash();
        // Every crash patient is cured, so the update should judge the crash a success. Every
        // disaster patient is set to die.
        RunEvent(crash, "EVENT_CRASH", patient => patient.m_state.m_treatedCondition = patient.m_state.m_medicalCondition);
        EventScriptNaturalDisaster disaster = new EventScriptNaturalDisaster();
        RunEvent(disaster, "EVENT_NATURAL_DISASTER", patient => patient.m_state.m_deathTriggered = true);
        return 0;
    }

    private static void PrintPools(string title)
    {
        // For each department key, the candidates of all role lists are summed into one count.
        Console.WriteLine(title + ": " + string.Join(", ", HiringManager.Instance.m_availableCharacters.m_keys.Select(department =>
            department.XmlID + " " + HiringManager.Instance.m_availableCharacters[department].AllLists().Sum(list => list.Count))));
    }

    /// <summary>
    /// Activates the event, lets the patients' fate happen (the treatment is outside these
    /// scripts) and updates the event once.
    /// </summary>
    private static void RunEvent(GlobalScript script, string eventID, Action<BehaviorPatient> fate)
    {
        // The message count is noted before activation, so only this event's notifications are
        // printed.
        int notifications = NotificationManager.GetInstance().m_messages.Count;
        script.m_stateData.m_event = Database.Instance.GetEntry<GameDBEvent>(eventID);
        script.Activate();
        // Activation filled m_characters with pointers to the spawned patients.
        foreach (EntityIDPointer<Entity> character in script.m_stateData.m_characters)
        {
            BehaviorPatient patient = character.GetEntity().GetComponent<BehaviorPatient>();
            // A patient without an occupation prints as "none".
            Console.WriteLine("  patient " + patient.m_state.m_medicalCondition.XmlID + ", " + patient.m_state.m_mobility + ", occupation " + (patient.m_state.m_occupation ?? "none"));
            fate(patient);
        }
        // One second of update, after the fates are set, is enough for the script to judge the
        // event.
        script.ScriptUpdate(1f);
        foreach (Notification notification in NotificationManager.GetInstance().m_messages.Skip(notifications))
        {
            Console.WriteLine("  " + notification.m_type + ": " + notification.m_text);
        }
        Console.WriteLine(eventID + " idle: " + script.IsIdle() + "; money " + Hospital.Instance.m_state.m_money + ", streak " + Hospital.Instance.m_state.m_successfulEventsInARow
            + ", insurance streak " + InsuranceManager.Instance.m_state.m_successfulEventsInARow);
    }
}
