using System.Collections.Generic;
using GLib;
using UnityEngine;

namespace Lopital
{
    /// <summary>
    /// A patient's visit: its condition, arrival and event flags, and how it leaves.
    /// </summary>
    public class BehaviorPatient : EntityComponent
    {
        public PatientStateData m_state = new PatientStateData();

        /// <summary>
        /// True when the patient was treated for the condition it has.
        /// </summary>
        public bool HasBeenCorrectlyTreated()
        {
            return m_state.m_treatedCondition != null && m_state.m_treatedCondition.Equals(m_state.m_medicalCondition);
        }
    }

    public class PatientStateData
    {
        public GameDBPointer<GameDBMedicalCondition> m_medicalCondition;
        /// <summary>
        /// The condition the patient was treated for, set by the treatment; null until then.
        /// </summary>
        public GameDBPointer<GameDBMedicalCondition> m_treatedCondition;
        public PatientMobility m_mobility;
        public GameDBPointer<GameDBInsuranceCompany> m_insuranceCompany;
        /// <summary>
        /// The caller's index for this patient, -1 for none.
        /// </summary>
        public int m_index;
        public string m_occupation;
        public float m_fVisitTime;
        public PatientEventState m_eventState;
        public PatientState m_patientState;
        public bool m_fromLevel;
        public bool m_fromEvent;
        public bool m_deathTriggered;
        public bool m_sentAway;
        public bool m_examinationListDirty;
    }

    /// <summary>
    /// A character's model: the animation it plays and its clothes.
    /// </summary>
    public class AnimModelComponent : EntityComponent
    {
        public AnimModelState m_state = new AnimModelState();

        public void PlayAnimation(string animation, bool loop)
        {
            m_state.m_animation = animation;
            m_state.m_loopAnimation = loop;
        }

        /// <summary>
        /// Makes the default clothes the worn ones.
        /// </summary>
        public void RevertToDefaultClothes(bool instant)
        {
            m_state.m_clothes = new Clothes { m_colorClothesCoat = m_state.m_defaultClothes.m_colorClothesCoat, m_colorClothesPants = m_state.m_defaultClothes.m_colorClothesPants };
        }
    }

    public class AnimModelState
    {
        public string m_animation;
        public bool m_loopAnimation;
        public Clothes m_defaultClothes = new Clothes();
        public Clothes m_clothes = new Clothes();
    }

    public class Clothes
    {
        public Vector3 m_colorClothesCoat = new Vector3(1f, 1f, 1f);
        public Vector3 m_colorClothesPants = new Vector3(1f, 1f, 1f);
    }

    /// <summary>
    /// Where a character stands.
    /// </summary>
    public class WalkComponent : EntityComponent
    {
        public WalkState m_state = new WalkState();

        public void AddToHospital(Vector2i position, Floor floor)
        {
            m_state.m_position = position;
            m_state.m_floorIndex = floor == null ? -1 : floor.m_floorIndex;
        }
    }

    public class WalkState
    {
        public Vector2i m_position;
        public int m_floorIndex = -1;
    }

    /// <summary>
    /// A character's perks.
    /// </summary>
    public class PerkComponent : EntityComponent
    {
        public PerkSet m_perkSet = new PerkSet();
    }

    public class PerkSet
    {
        public List<GameDBPointer<GameDBPerk>> m_perks = new List<GameDBPointer<GameDBPerk>>();

        public bool HasPerk(string perkID)
        {
            return m_perks.Exists(perk => perk.XmlID == perkID);
        }
    }
}
