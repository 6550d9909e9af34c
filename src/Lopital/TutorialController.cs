using System.Collections.Generic;

namespace Lopital
{
    /// <summary>
    /// The tutorial's hold on random events, and which conditions the hospital can take in.
    /// </summary>
    public class TutorialController
    {
        private static readonly TutorialController sm_instance = new TutorialController();

        public static TutorialController Instance
        {
            get
            {
                return sm_instance;
            }
        }

        public TutorialState m_state = new TutorialState();

        /// <summary>
        /// Keeps the conditions whose treating department the hospital has.
        /// </summary>
        public List<GameDBMedicalCondition> SortAvailableMedicalConditions(List<GameDBMedicalCondition> medicalConditions)
        {
            return medicalConditions.FindAll(condition => Hospital.Instance.m_departments.Exists(department => department.GetDepartmentType() == condition.Department.Entry));
        }
    }

    public class TutorialState
    {
        public bool m_randomEventTrigger;
        public bool m_randomEventTriggered;
        public bool m_randomEventNotification;
        /// <summary>
        /// Day hour until which no new random event starts.
        /// </summary>
        public float m_randomEventCooldownTime;
    }
}
