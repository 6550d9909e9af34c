using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// The database file: a flat list of entries, each element named after its kind.
/// </summary>
[XmlRoot("Database")]
public class DatabaseFile
{
    [XmlElement("Tweakable", typeof(GameDBTweakableInt))]
    [XmlElement("Department", typeof(GameDBDepartment))]
    [XmlElement("Skill", typeof(GameDBSkill))]
    [XmlElement("Schedule", typeof(GameDBSchedule))]
    [XmlElement("RoomType", typeof(GameDBRoomType))]
    [XmlElement("InsuranceCompany", typeof(GameDBInsuranceCompany))]
    [XmlElement("MedicalCondition", typeof(GameDBMedicalCondition))]
    [XmlElement("Event", typeof(GameDBEvent))]
    [XmlElement("Perk", typeof(GameDBPerk))]
    public List<DatabaseEntry> m_entries = new List<DatabaseEntry>();
}

public class GameDBTweakableInt : DatabaseEntry
{
    public int Value;
}

public class GameDBDepartment : DatabaseEntry
{
    [XmlArrayItem("Skill")]
    public GameDBPointer<GameDBSkill>[] SecondDoctorSpecializations;
    public int MinDoctorLevel;
    public GameDBPointer<GameDBSkill> SurgerySpecialization;
    public bool HospitalizationWithoutSurgeons;
    public bool NoDiagnoses;
    public bool NoSpecificStaffRequired;
}

public class GameDBSkill : DatabaseEntry
{
}

public class GameDBSchedule : DatabaseEntry
{
    /// <summary>
    /// Hour of the day at which the schedule ends.
    /// </summary>
    public float EndTime;
}

public class GameDBRoomType : DatabaseEntry
{
}

public class GameDBInsuranceCompany : DatabaseEntry
{
}

public class GameDBMedicalCondition : DatabaseEntry
{
    /// <summary>
    /// The department that treats this condition.
    /// </summary>
    public GameDBPointer<GameDBDepartment> Department;
}

public class GameDBPerk : DatabaseEntry
{
}

public class GameDBEvent : DatabaseEntry
{
    [XmlElement("Variation")]
    public List<GameDBEventVariation> m_variations = new List<GameDBEventVariation>();
    /// <summary>
    /// The sound played with the event's notification; only its id is used.
    /// </summary>
    public GameDBPointer<DatabaseEntry> SoundEventRef;
}

/// <summary>
/// One way an event can play out: its text, its patients and its duration.
/// </summary>
public class GameDBEventVariation
{
    public string DescriptionLocID;
    [XmlArrayItem("Condition")]
    public GameDBPointer<GameDBMedicalCondition>[] MedicalConditions = new GameDBPointer<GameDBMedicalCondition>[0];
    public int PatientCount;
    public string PatientOccupation;
    public float PatientPercentage;
    public float DurationHours;
    [XmlArrayItem("Condition")]
    public GameDBPointer<GameDBMedicalCondition>[] MedicalConditionsDisaster = new GameDBPointer<GameDBMedicalCondition>[0];
    public int PatientCountDisaster;
    public string PatientDisasterOccupation;
    public float PatientDisasterPercentage;
}
