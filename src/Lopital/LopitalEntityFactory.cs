/*
 * Builds character entities by adding components to a new Entity. The four staff creators differ
 * only in the behaviour component they pass to CreateEmployee. CreateEmployee gives every staff
 * member employee state, an animated model, a walk component placed on the floor, and at most one
 * random perk. Patients get patient state and a walk component, and LoadEntity rebuilds an entity
 * from its saved components.
 */
using System.Collections.Generic;
using GLib;

namespace Lopital
{
    /// <summary>
    /// Builds characters: staff candidates, patients, and entities rebuilt from saves.
    /// </summary>
    public static class LopitalEntityFactory
    {
        public static Entity CreateCharacterDoctor(GameDBDepartment department, Floor floor, Vector2i position, int minLevel, int maxLevel, GameDBSkill specialization = null)
        {
            return CreateEmployee<BehaviorDoctor>(floor, position, minLevel, maxLevel, specialization);
        }

        public static Entity CreateCharacterNurse(Floor floor, Vector2i position, int minLevel, int maxLevel, GameDBSkill specialization = null)
        {
            return CreateEmployee<BehaviorNurse>(floor, position, minLevel, maxLevel, specialization);
        }

        public static Entity CreateCharacterLabSpecialist(GameDBDepartment department, Floor floor, Vector2i position, int minLevel, int maxLevel, GameDBSkill specialization = null)
        {
            return CreateEmployee<BehaviorLabSpecialist>(floor, position, minLevel, maxLevel, specialization);
        }

        public static Entity CreateCharacterJanitor(Floor floor, Vector2i position, int minLevel, int maxLevel, GameDBSkill specialization = null)
        {
            return CreateEmployee<BehaviorJanitor>(floor, position, minLevel, maxLevel, specialization);
        }

        /// <summary>
        /// A staff member with the behaviour of its kind, a level in [minLevel, maxLevel), the
        /// specialization as its first one, default clothes and one perk drawn from the database's
        /// perks.
        /// </summary>
        private static Entity CreateEmployee<TBehavior>(Floor floor, Vector2i position, int minLevel, int maxLevel, GameDBSkill specialization) where TBehavior : EntityComponent, new()
        {
            Entity entity = new Entity();
            EmployeeComponent employee = entity.AddComponent(new EmployeeComponent());
            entity.AddComponent(new TBehavior());
            // The int overload of Random.Range excludes the upper bound, so minLevel 2 and
            // maxLevel 6 give a level from 2 to 5. Equal bounds give minLevel.
            employee.m_state.m_level = UnityEngine.Random.Range(minLevel, maxLevel);
            // With no specialization, specialization1 keeps whatever EmployeeComponent starts
            // with.
            if (specialization != null)
            {
                employee.m_state.m_skillSet.m_specialization1 = new Skill { m_gameDBSkill = specialization };
            }
            entity.AddComponent(new AnimModelComponent());
            entity.AddComponent(new WalkComponent()).AddToHospital(position, floor);
            PerkComponent perks = entity.AddComponent(new PerkComponent());
            List<GameDBPerk> allPerks = Database.Instance.GetEntries<GameDBPerk>();
            // An empty perk table leaves the set empty, because indexing with Range(0, 0) on an
            // empty list would throw.
            if (allPerks.Count > 0)
            {
                // The exclusive upper bound keeps the index within 0 to Count - 1.
                perks.m_perkSet.m_perks.Add(allPerks[UnityEngine.Random.Range(0, allPerks.Count)]);
            }
            return entity;
        }

        public static Entity CreateCharacterPatient(Floor floor, Vector2i position, GameDBMedicalCondition medicalCondition, PatientMobility mobility, GameDBInsuranceCompany insuranceCompany, int index, string occupation)
        {
            Entity entity = new Entity();
            BehaviorPatient patient = entity.AddComponent(new BehaviorPatient());
            patient.m_state.m_medicalCondition = medicalCondition;
            patient.m_state.m_mobility = mobility;
            patient.m_state.m_insuranceCompany = insuranceCompany;
            patient.m_state.m_index = index;
            // A null occupation is allowed and is stored as given. Event patients without an
            // occupation carry null.
            patient.m_state.m_occupation = occupation;
            // Patients get no EmployeeComponent, so staff lookups through it do not find them.
            entity.AddComponent(new WalkComponent()).AddToHospital(position, floor);
            return entity;
        }

        /// <summary>
        /// Rebuilds an entity from its save alone.
        /// </summary>
        public static Entity LoadEntity(EntitySave entitySave, Floor floor)
        {
            Entity entity = new Entity();
            // Each component save produces its own component through Load, and they are added in
            // saved order. The entity therefore has exactly the saved component set and nothing
            // the staff or patient builders would add.
            foreach (ComponentSave componentSave in entitySave.m_components)
            {
                entity.AddComponent(componentSave.Load());
            }
            return entity;
        }
    }
}
