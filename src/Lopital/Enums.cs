/*
 * Enumerations shared by hiring, staff, patients and events. LopitalTypes gives the order of the
 * candidate lists in AvailableCharacters. Its last member, CharacterLast, closes the real kinds.
 * The others name shifts, dress-code groups, patient mobility, event stages, and the single
 * category used for event money and insurance checks.
 */
namespace Lopital
{
    /// <summary>
    /// The kinds of staff a department can hire, one candidate list each.
    /// </summary>
    public enum LopitalTypes
    {
        CharacterDoctor,
        CharacterDoctorWithInterns,
        CharacterSurgeon,
        CharacterAnesteziologist,
        CharacterAdvancedDiagnoses,
        CharacterNurse,
        CharacterReceptionist,
        CharacterSurgeryNurse,
        CharacterSpecialistNurse,
        CharacterTechnologist,
        CharacterUSGTechnologist,
        CharacterAdvancedBiochemist,
        CharacterNeurolog,
        CharacterCardiolog,
        CharacterRadiolog,
        CharacterJanitor,
        CharacterPharmacologist,
        CharacterVendorJanitor,
        CharacterManagerJanitor,
        /// <summary>
        /// This is not a hireable kind. Its value, 19, equals the number of role lists, so new
        /// kinds go before it.
        /// </summary>
        CharacterLast
    }

    public enum Shift
    {
        DAY,
        NIGHT
    }

    public enum DressCodeCategories
    {
        DRESS_CODE_DOCTORS_CLINIC,
        DRESS_CODE_DOCTORS_ON_CALL,
        DRESS_CODE_NURSES,
        DRESS_CODE_TECHNOLOGISTS,
        DRESS_CODE_JANITORS
    }

    public enum PatientMobility
    {
        MOBILE,
        /// <summary>
        /// Crash victims and natural-disaster victims get this value, while the disaster's first
        /// wave is MOBILE.
        /// </summary>
        IMOBILE
    }

    public enum PatientEventState
    {
        NONE,
        ACTIVE,
        /// <summary>
        /// Event patients start ACTIVE and end in EVENT_FINISHED once their event is judged,
        /// whether it succeeded or failed.
        /// </summary>
        EVENT_FINISHED
    }

    public enum PatientState
    {
        Waiting,
        Leaving,
        Left
    }

    public enum PaymentCategory
    {
        EVENTS
    }

    public enum ExpenseCategory
    {
        EVENTS
    }

    public enum InsuranceCheckMode
    {
        IMMEDIATE
    }
}
