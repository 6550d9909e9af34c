using System.Collections.Generic;
using GLib;

namespace Lopital
{
    /// <summary>
    /// A script that runs over the whole hospital, such as a random event, as a small state machine.
    /// </summary>
    public abstract class GlobalScript
    {
        public GlobalScriptStateData m_stateData = new GlobalScriptStateData();

        public abstract void Activate();

        public abstract void ScriptUpdate(float deltaTime);

        public abstract bool IsIdle();

        public abstract float GetRemainingTimeHours();

        /// <summary>
        /// Enters the state and restarts its time.
        /// </summary>
        protected void SwitchState(string state)
        {
            m_stateData.m_state = state;
            m_stateData.m_timeInState = 0f;
        }

        /// <summary>
        /// True when every objective is complete.
        /// </summary>
        protected bool ObjectivesComplete()
        {
            return m_stateData.m_objectives.TrueForAll(objective => objective.IsComplete());
        }

        protected void LogError(string message)
        {
            UnityEngine.Debug.LogError(message);
        }
    }

    public class GlobalScriptStateData
    {
        public GameDBPointer<GameDBEvent> m_event;
        public int m_variationIndex;
        public string m_state;
        public float m_timeInState;
        public List<EntityIDPointer<Entity>> m_characters = new List<EntityIDPointer<Entity>>();
        public List<Objective> m_objectives = new List<Objective>();
    }

    public abstract class Objective
    {
        public abstract bool IsComplete();
    }

    /// <summary>
    /// Complete when its patients have been correctly treated.
    /// </summary>
    public class ObjectiveCurePatients : Objective
    {
        private readonly List<EntityIDPointer<Entity>> m_patients;

        /// <summary>
        /// Covers the patients in the list now.
        /// </summary>
        public ObjectiveCurePatients(List<EntityIDPointer<Entity>> patients)
        {
            m_patients = new List<EntityIDPointer<Entity>>(patients);
        }

        public override bool IsComplete()
        {
            return m_patients.TrueForAll(patient => patient.GetEntity() != null && patient.GetEntity().GetComponent<BehaviorPatient>().HasBeenCorrectlyTreated());
        }
    }

    public class ObjectiveCurePatient : ObjectiveCurePatients
    {
        public ObjectiveCurePatient(Entity patient)
            : base(new List<EntityIDPointer<Entity>> { patient })
        {
        }
    }
}
