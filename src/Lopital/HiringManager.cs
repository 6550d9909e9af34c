/*
 * Keeps, for each hospital department, a pool of generated job candidates sorted by staff kind,
 * and turns a chosen candidate into a working employee. Reset builds one empty pool per
 * department. GenerateAvailableCharacters tops each selected list up to the configured hire count,
 * and DestroyAvailableCharacters tears lists down together with their portraits. A hire runs in a
 * fixed order: the caller sets HiredCharacter, m_workspace and m_shift, then calls Hire, which
 * places and dresses the character, removes it from its pool and generates one replacement of the
 * same kind. CreateEntityListSave flattens every pool into one save list, and Load sorts it back
 * into lists using the employee type stamped at save time.
 */
using GLib;
using System;
using UnityEngine;

namespace Lopital
{
    public class HiringManager
    {
        /// <summary>
        /// The single instance is built eagerly when the class is first touched. The constructor
        /// runs Reset, so the game database must already return its department entries at that
        /// moment; if it returns none, no pools are created and later indexer lookups have nothing
        /// to find.
        /// </summary>
        private static readonly HiringManager sm_instance = new HiringManager();
        /// <summary>
        /// Private, so Instance is the only way to reach the manager and every caller shares the
        /// same pools and pending hire fields.
        /// </summary>
        private HiringManager()
        {
            // m_availableCharacters is still null on this first call, so Reset's destroy loop
            // skips every department and only its second loop runs, creating empty pools.
            Reset();
        }
        public static HiringManager Instance
        {
            get
            {
                return sm_instance;
            }
        }
        /// <summary>
        /// Replaces the pool map with a fresh one that holds one empty AvailableCharacters per
        /// department returned by the database. The old pools are torn down first so their
        /// candidate entities and portrait geometry do not outlive the map. Nothing is generated
        /// here: lists stay empty until GenerateAllAvailableCharacters, OnDayStart or Hire fills
        /// them. Load calls this before filling the pools from a save.
        /// </summary>
        public void Reset()
        {
            foreach (GameDBDepartment gameDBDepartment in Database.Instance.GetEntries<GameDBDepartment>())
            {
                // The null check covers the first call from the constructor, when no map exists
                // yet. ContainsKey covers a department that has no pool in the current map, so
                // destruction is only attempted where a pool exists.
                if (m_availableCharacters != null && m_availableCharacters.ContainsKey(gameDBDepartment))
                {
                    // CharacterLast is passed only as a placeholder kind; with forceAllcharacters
                    // true every list in the pool is destroyed and cleared whatever the kind.
                    DestroyAvailableCharacters(m_availableCharacters[gameDBDepartment], LopitalTypes.CharacterLast, true);
                }
            }
            // The map is keyed by department pointers, but the loops pass department entries to
            // Put and to the indexer, so lookups elsewhere in this class are written in terms of
            // the department entry.
            m_availableCharacters = new FakeMap<GameDBPointer<GameDBDepartment>, AvailableCharacters>();
            foreach (GameDBDepartment gameDBDepartment in Database.Instance.GetEntries<GameDBDepartment>())
            {
                // Every department gets a pool object even if it will never offer any staff kind,
                // so the indexer in GenerateAllAvailableCharacters, OnDayStart and Hire finds an
                // entry for each department that existed at the last Reset.
                m_availableCharacters.Put(gameDBDepartment, new AvailableCharacters());
            }
        }
        /// <summary>
        /// Fills every department's pool to the full count for every kind that department allows.
        /// The indexer is used with no presence check, so each department must already have a pool
        /// from Reset or Load before this runs.
        /// </summary>
        public void GenerateAllAvailableCharacters()
        {
            foreach (GameDBDepartment gameDBDepartment in Database.Instance.GetEntries<GameDBDepartment>())
            {
                // CharacterLast with the force flag true means the kind argument is ignored and
                // every allowed kind is topped up.
                GenerateAvailableCharacters(m_availableCharacters[gameDBDepartment], gameDBDepartment, LopitalTypes.CharacterLast, true);
            }
        }
        /// <summary>
        /// Adds candidates to the given pool until each selected list holds
        /// numberOfCharactersForHire entries. Every loop starts at the list's current Count, so
        /// existing candidates are kept and only the shortfall is created: with a setting of 3 and
        /// a list holding 1, i runs 1 and 2 and two candidates are added; a list already holding 3
        /// or more gets none. With forceAllcharacters every kind the department allows is topped
        /// up, otherwise only the kind equal to characterType. Department flags decide which kinds
        /// are allowed at all.
        /// </summary>
        public void GenerateAvailableCharacters(AvailableCharacters availableCharacters, GameDBDepartment gameDBDepartment, LopitalTypes characterType, bool forceAllcharacters = false)
        {
            // Read once per call, so a change to the setting only takes effect on the next call;
            // lists already above a lowered count keep their extra candidates.
            int numberOfCharactersForHire = SettingsManager.Instance.m_gameSettings.m_numberOfCharactersForHire;
            // Every doctor kind sits behind this check, so a department with a null or empty
            // SecondDoctorSpecializations offers no doctors of any kind, even when all kinds are
            // forced.
            if (gameDBDepartment.SecondDoctorSpecializations != null && gameDBDepartment.SecondDoctorSpecializations.Length > 0)
            {
                // Normal doctors use the fixed bounds 2 and 6 and no specialization argument,
                // unlike the specialist doctor kinds below.
                if (forceAllcharacters || characterType == LopitalTypes.CharacterDoctor)
                {
                    for (int i = availableCharacters.m_availableNormalDoctors.Count; i < numberOfCharactersForHire; i++)
                    {
                        // The candidate is created without a floor and at the zero tile; it only
                        // exists as a hire-list entry until Hire adds it to the hospital at a real
                        // position.
                        var employee = LopitalEntityFactory.CreateCharacterDoctor(gameDBDepartment, null, Vector2i.ZERO_VECTOR, 2, 6);
                        // The department is recorded on the candidate itself; Hire and Load read
                        // it back to find which pool the candidate belongs to, so it must be set
                        // for every generated candidate.
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredForDepartment = gameDBDepartment;
                        // Snapshot of the level the factory rolled at creation, copied into
                        // m_hiredLevel so the value at hiring time stays available if m_level
                        // changes later.
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredLevel = employee.GetComponent<EmployeeComponent>().m_state.m_level;
                        // UnityEngine.Random.Range with float arguments returns a value from 0 to
                        // 1 inclusive at both ends, drawn once per candidate and kept on its
                        // state.
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredSalaryRandomization = UnityEngine.Random.Range(0f, 1f);
                        availableCharacters.m_availableNormalDoctors.Add(employee);
                        // Each candidate gets its own portrait slot; DestroyAvailableCharacters
                        // removes that geometry when the list is cleared, and Load creates slots
                        // again for candidates read from a save.
                        PortraitManager.Instance.CreatePortraitSlot(employee);
                        // The kind is stamped last; Hire reads it to regenerate a replacement of
                        // the same kind, and CreateEntityListSave overwrites it from list
                        // membership before saving.
                        employee.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterDoctor;
                    }
                }
                if (forceAllcharacters || characterType == LopitalTypes.CharacterDoctorWithInterns)
                {
                    for (int i = availableCharacters.m_availableDoctorsWithInterns.Count; i < numberOfCharactersForHire; i++)
                    {
                        // Doctors with interns replace the fixed lower bound 2 with Math.Max(1,
                        // MinDoctorLevel): a department whose MinDoctorLevel is 0 gets 1, one
                        // whose MinDoctorLevel is 3 gets 3.
                        var employee = LopitalEntityFactory.CreateCharacterDoctor(gameDBDepartment, null, Vector2i.ZERO_VECTOR, Math.Max(1, gameDBDepartment.MinDoctorLevel), 6);
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredForDepartment = gameDBDepartment;
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredLevel = employee.GetComponent<EmployeeComponent>().m_state.m_level;
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredSalaryRandomization = UnityEngine.Random.Range(0f, 1f);
                        availableCharacters.m_availableDoctorsWithInterns.Add(employee);
                        PortraitManager.Instance.CreatePortraitSlot(employee);
                        // Stamped as CharacterDoctorWithInterns so a hire of this candidate
                        // refills this list rather than the normal doctor list.
                        employee.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterDoctorWithInterns;
                    }
                }
                if (forceAllcharacters || characterType == LopitalTypes.CharacterSurgeon)
                {
                    // Surgeons are never generated for the department looked up as DPT_EMERGENCY
                    // or for a department flagged HospitalizationWithoutSurgeons; in those cases
                    // the surgeon list stays as it is, even when forced.
                    if (gameDBDepartment != Database.Instance.GetEntry<GameDBDepartment>("DPT_EMERGENCY") && !gameDBDepartment.HospitalizationWithoutSurgeons)
                    {
                        for (int i = availableCharacters.m_availableSurgeons.Count; i < numberOfCharactersForHire; i++)
                        {
                            // Surgeons take the department's SurgerySpecialization as the
                            // specialization argument, with bounds 4 and 6.
                            var employee = LopitalEntityFactory.CreateCharacterDoctor(gameDBDepartment, null, Vector2i.ZERO_VECTOR, 4, 6, gameDBDepartment.SurgerySpecialization);
                            employee.GetComponent<EmployeeComponent>().m_state.m_hiredForDepartment = gameDBDepartment;
                            employee.GetComponent<EmployeeComponent>().m_state.m_hiredLevel = employee.GetComponent<EmployeeComponent>().m_state.m_level;
                            employee.GetComponent<EmployeeComponent>().m_state.m_hiredSalaryRandomization = UnityEngine.Random.Range(0f, 1f);
                            availableCharacters.m_availableSurgeons.Add(employee);
                            PortraitManager.Instance.CreatePortraitSlot(employee);
                            employee.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterSurgeon;
                        }
                    }
                }
                if (forceAllcharacters || characterType == LopitalTypes.CharacterAnesteziologist)
                {
                    // The anesthesiologist specialization index depends on the same condition as
                    // the surgeon block: it stays 1 for the emergency department or a department
                    // without surgeons, and becomes 2 otherwise.
                    var specInd = 1;
                    if (gameDBDepartment != Database.Instance.GetEntry<GameDBDepartment>("DPT_EMERGENCY") && !gameDBDepartment.HospitalizationWithoutSurgeons)
                    {
                        specInd = 2;
                    }
                    // Unlike surgeons, anesthesiologists are generated in every department that
                    // passed the doctor check, only the specialization index differs. The indexed
                    // entry must exist: a department with surgeons needs at least three second
                    // doctor specializations, others at least two.
                    for (int i = availableCharacters.m_availableAnesteziologists.Count; i < numberOfCharactersForHire; i++)
                    {
                        // Worked case: for a department with surgeons, specInd is 2 and each
                        // candidate gets SecondDoctorSpecializations[2].Entry; for the emergency
                        // department it gets SecondDoctorSpecializations[1].Entry.
                        var employee = LopitalEntityFactory.CreateCharacterDoctor(gameDBDepartment, null, Vector2i.ZERO_VECTOR, 4, 6, gameDBDepartment.SecondDoctorSpecializations[specInd].Entry);
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredForDepartment = gameDBDepartment;
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredLevel = employee.GetComponent<EmployeeComponent>().m_state.m_level;
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredSalaryRandomization = UnityEngine.Random.Range(0f, 1f);
                        availableCharacters.m_availableAnesteziologists.Add(employee);
                        PortraitManager.Instance.CreatePortraitSlot(employee);
                        employee.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterAnesteziologist;
                    }
                }

                if (forceAllcharacters || characterType == LopitalTypes.CharacterAdvancedDiagnoses)
                {
                    for (int i = availableCharacters.m_availableAdvancedDiagnoses.Count; i < numberOfCharactersForHire; i++)
                    {
                        // Advanced diagnosis doctors always use the first entry,
                        // SecondDoctorSpecializations[0], which the length check on the outer if
                        // guarantees exists.
                        var employee = LopitalEntityFactory.CreateCharacterDoctor(gameDBDepartment, null, Vector2i.ZERO_VECTOR, 4, 6, gameDBDepartment.SecondDoctorSpecializations[0].Entry);
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredForDepartment = gameDBDepartment;
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredLevel = employee.GetComponent<EmployeeComponent>().m_state.m_level;
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredSalaryRandomization = UnityEngine.Random.Range(0f, 1f);
                        availableCharacters.m_availableAdvancedDiagnoses.Add(employee);
                        PortraitManager.Instance.CreatePortraitSlot(employee);
                        employee.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterAdvancedDiagnoses;
                    }
                }

            }
            // Every nurse kind, including receptionists, is offered only when the department does
            // not have NoDiagnoses set.
            if (!gameDBDepartment.NoDiagnoses)
            {
                if (forceAllcharacters || characterType == LopitalTypes.CharacterNurse)
                {
                    for (int i = availableCharacters.m_availableNormalNurses.Count; i < numberOfCharactersForHire; i++)
                    {
                        // Nurses are created without a department argument; the department is
                        // attached afterwards on the employee state, like every other kind.
                        var employee = LopitalEntityFactory.CreateCharacterNurse(null, Vector2i.ZERO_VECTOR, 1, 4);
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredForDepartment = gameDBDepartment;
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredLevel = employee.GetComponent<EmployeeComponent>().m_state.m_level;
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredSalaryRandomization = UnityEngine.Random.Range(0f, 1f);
                        availableCharacters.m_availableNormalNurses.Add(employee);
                        PortraitManager.Instance.CreatePortraitSlot(employee);
                        employee.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterNurse;
                    }
                }
                if (forceAllcharacters || characterType == LopitalTypes.CharacterReceptionist)
                {
                    for (int i = availableCharacters.m_availableReceptionists.Count; i < numberOfCharactersForHire; i++)
                    {
                        // Receptionists are nurse entities distinguished by the receptionist skill
                        // passed as specialization, with bounds 2 and 4 instead of the normal
                        // nurse's 1 and 4.
                        var employee = LopitalEntityFactory.CreateCharacterNurse(null, Vector2i.ZERO_VECTOR, 2, 4, Database.Instance.GetEntry<GameDBSkill>("SKILL_NURSE_SPEC_RECEPTIONIST"));
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredForDepartment = gameDBDepartment;
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredLevel = employee.GetComponent<EmployeeComponent>().m_state.m_level;
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredSalaryRandomization = UnityEngine.Random.Range(0f, 1f);
                        availableCharacters.m_availableReceptionists.Add(employee);
                        PortraitManager.Instance.CreatePortraitSlot(employee);
                        employee.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterReceptionist;

                    }
                }
                if (forceAllcharacters || characterType == LopitalTypes.CharacterSurgeryNurse)
                {
                    for (int i = availableCharacters.m_availableSurgeryNurses.Count; i < numberOfCharactersForHire; i++)
                    {
                        // Surgery nurses are also generated regardless of whether the department
                        // offers surgeons; only the NoDiagnoses flag gates them.
                        var employee = LopitalEntityFactory.CreateCharacterNurse(null, Vector2i.ZERO_VECTOR, 2, 4, Database.Instance.GetEntry<GameDBSkill>("SKILL_NURSE_SPEC_MEDICAL_SURGERY"));
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredForDepartment = gameDBDepartment;
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredLevel = employee.GetComponent<EmployeeComponent>().m_state.m_level;
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredSalaryRandomization = UnityEngine.Random.Range(0f, 1f);
                        availableCharacters.m_availableSurgeryNurses.Add(employee);
                        PortraitManager.Instance.CreatePortraitSlot(employee);
                        employee.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterSurgeryNurse;
                    }
                }
                if (forceAllcharacters || characterType == LopitalTypes.CharacterSpecialistNurse)
                {
                    for (int i = availableCharacters.m_availableSpecialistNurses.Count; i < numberOfCharactersForHire; i++)
                    {
                        // Specialist nurses follow the same pattern, with the clinical specialist
                        // skill passed as specialization.
                        var employee = LopitalEntityFactory.CreateCharacterNurse(null, Vector2i.ZERO_VECTOR, 2, 4, Database.Instance.GetEntry<GameDBSkill>("SKILL_NURSE_SPEC_CLINICAL_SPECIALIST"));
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredForDepartment = gameDBDepartment;
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredLevel = employee.GetComponent<EmployeeComponent>().m_state.m_level;
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredSalaryRandomization = UnityEngine.Random.Range(0f, 1f);
                        availableCharacters.m_availableSpecialistNurses.Add(employee);
                        PortraitManager.Instance.CreatePortraitSlot(employee);
                        employee.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterSpecialistNurse;
                    }
                }

            }

            // Technologists, advanced biochemists, radiologists, USG technologists and
            // cardiologists have no department condition and are generated for every department.
            if (forceAllcharacters || characterType == LopitalTypes.CharacterTechnologist)
            {
                for (int i = availableCharacters.m_availableTechnologists.Count; i < numberOfCharactersForHire; i++)
                {
                    // Lab specialists receive the department as their first argument, unlike
                    // nurses and janitors.
                    var employee = LopitalEntityFactory.CreateCharacterLabSpecialist(gameDBDepartment, null, Vector2i.ZERO_VECTOR, 1, 4);
                    employee.GetComponent<EmployeeComponent>().m_state.m_hiredForDepartment = gameDBDepartment;
                    employee.GetComponent<EmployeeComponent>().m_state.m_hiredLevel = employee.GetComponent<EmployeeComponent>().m_state.m_level;
                    employee.GetComponent<EmployeeComponent>().m_state.m_hiredSalaryRandomization = UnityEngine.Random.Range(0f, 1f);
                    availableCharacters.m_availableTechnologists.Add(employee);
                    PortraitManager.Instance.CreatePortraitSlot(employee);
                    employee.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterTechnologist;
                }
            }
            if (forceAllcharacters || characterType == LopitalTypes.CharacterAdvancedBiochemist)
            {
                for (int i = availableCharacters.m_availableAdvancedBiochemists.Count; i < numberOfCharactersForHire; i++)
                {
                    // The specialization skill is looked up by its database key on every
                    // iteration; a key the database does not hold is passed on as whatever
                    // GetEntry returns.
                    var employee = LopitalEntityFactory.CreateCharacterLabSpecialist(gameDBDepartment, null, Vector2i.ZERO_VECTOR, 2, 4, Database.Instance.GetEntry<GameDBSkill>("SKILL_LAB_SPECIALIST_SPEC_BIOCHEMISTRY"));
                    employee.GetComponent<EmployeeComponent>().m_state.m_hiredForDepartment = gameDBDepartment;
                    employee.GetComponent<EmployeeComponent>().m_state.m_hiredLevel = employee.GetComponent<EmployeeComponent>().m_state.m_level;
                    employee.GetComponent<EmployeeComponent>().m_state.m_hiredSalaryRandomization = UnityEngine.Random.Range(0f, 1f);
                    availableCharacters.m_availableAdvancedBiochemists.Add(employee);
                    PortraitManager.Instance.CreatePortraitSlot(employee);
                    employee.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterAdvancedBiochemist;
                }
            }
            if (forceAllcharacters || characterType == LopitalTypes.CharacterRadiolog)
            {
                for (int i = availableCharacters.m_availableRadiologists.Count; i < numberOfCharactersForHire; i++)
                {
                    // Radiologists differ from advanced biochemists only in the skill key, list
                    // and stamped kind.
                    var employee = LopitalEntityFactory.CreateCharacterLabSpecialist(gameDBDepartment, null, Vector2i.ZERO_VECTOR, 2, 4, Database.Instance.GetEntry<GameDBSkill>("SKILL_LAB_SPECIALIST_SPEC_RADIOLOGY"));
                    employee.GetComponent<EmployeeComponent>().m_state.m_hiredForDepartment = gameDBDepartment;
                    employee.GetComponent<EmployeeComponent>().m_state.m_hiredLevel = employee.GetComponent<EmployeeComponent>().m_state.m_level;
                    employee.GetComponent<EmployeeComponent>().m_state.m_hiredSalaryRandomization = UnityEngine.Random.Range(0f, 1f);
                    availableCharacters.m_availableRadiologists.Add(employee);
                    PortraitManager.Instance.CreatePortraitSlot(employee);
                    employee.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterRadiolog;
                }
            }
            // Pharmacologists, vendor janitors and manager janitors are offered only by
            // departments with NoSpecificStaffRequired set.
            if (gameDBDepartment.NoSpecificStaffRequired)
            {
                if (forceAllcharacters || characterType == LopitalTypes.CharacterPharmacologist)
                {
                    for (int i = availableCharacters.m_availablePharmacologists.Count; i < numberOfCharactersForHire; i++)
                    {
                        // Pharmacologists are lab specialists with the pharmacology skill, so Load
                        // routes them through the lab specialist branch.
                        var employee = LopitalEntityFactory.CreateCharacterLabSpecialist(gameDBDepartment, null, Vector2i.ZERO_VECTOR, 2, 4, Database.Instance.GetEntry<GameDBSkill>("DLC_SKILL_LAB_SPECIALIST_SPEC_PHARMACOLOGY"));
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredForDepartment = gameDBDepartment;
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredLevel = employee.GetComponent<EmployeeComponent>().m_state.m_level;
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredSalaryRandomization = UnityEngine.Random.Range(0f, 1f);
                        availableCharacters.m_availablePharmacologists.Add(employee);
                        PortraitManager.Instance.CreatePortraitSlot(employee);
                        employee.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterPharmacologist;
                    }
                }
                if (forceAllcharacters || characterType == LopitalTypes.CharacterVendorJanitor)
                {
                    for (int i = availableCharacters.m_availableVendorJanitors.Count; i < numberOfCharactersForHire; i++)
                    {
                        // Vendor janitors are janitor entities specialised by skill; Load finds
                        // them through the janitor branch by their stamped kind.
                        var employee = LopitalEntityFactory.CreateCharacterJanitor(null, Vector2i.ZERO_VECTOR, 2, 4, Database.Instance.GetEntry<GameDBSkill>("DLC_SKILL_JANITOR_SPEC_VENDOR"));
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredForDepartment = gameDBDepartment;
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredLevel = employee.GetComponent<EmployeeComponent>().m_state.m_level;
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredSalaryRandomization = UnityEngine.Random.Range(0f, 1f);
                        availableCharacters.m_availableVendorJanitors.Add(employee);
                        PortraitManager.Instance.CreatePortraitSlot(employee);
                        employee.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterVendorJanitor;
                    }
                }
                if (forceAllcharacters || characterType == LopitalTypes.CharacterManagerJanitor)
                {
                    for (int i = availableCharacters.m_availableManagerJanitors.Count; i < numberOfCharactersForHire; i++)
                    {
                        // Manager janitors follow the same pattern with the manager skill.
                        var employee = LopitalEntityFactory.CreateCharacterJanitor(null, Vector2i.ZERO_VECTOR, 2, 4, Database.Instance.GetEntry<GameDBSkill>("DLC_SKILL_JANITOR_SPEC_MANAGER"));
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredForDepartment = gameDBDepartment;
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredLevel = employee.GetComponent<EmployeeComponent>().m_state.m_level;
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredSalaryRandomization = UnityEngine.Random.Range(0f, 1f);
                        availableCharacters.m_availableManagerJanitors.Add(employee);
                        PortraitManager.Instance.CreatePortraitSlot(employee);
                        employee.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterManagerJanitor;
                    }
                }
            }
            // USG technologists are generated for every department, with bounds 2 and 4 and the
            // USG skill.
            if (forceAllcharacters || characterType == LopitalTypes.CharacterUSGTechnologist)
            {
                for (int i = availableCharacters.m_availableUSGTechnologists.Count; i < numberOfCharactersForHire; i++)
                {
                    var employee = LopitalEntityFactory.CreateCharacterLabSpecialist(gameDBDepartment, null, Vector2i.ZERO_VECTOR, 2, 4, Database.Instance.GetEntry<GameDBSkill>("SKILL_LAB_SPECIALIST_SPEC_USG"));
                    employee.GetComponent<EmployeeComponent>().m_state.m_hiredForDepartment = gameDBDepartment;
                    employee.GetComponent<EmployeeComponent>().m_state.m_hiredLevel = employee.GetComponent<EmployeeComponent>().m_state.m_level;
                    employee.GetComponent<EmployeeComponent>().m_state.m_hiredSalaryRandomization = UnityEngine.Random.Range(0f, 1f);
                    availableCharacters.m_availableUSGTechnologists.Add(employee);
                    PortraitManager.Instance.CreatePortraitSlot(employee);
                    employee.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterUSGTechnologist;
                }
            }
            if (forceAllcharacters || characterType == LopitalTypes.CharacterNeurolog)
            {
                // Neurologists carry the NoDiagnoses gate inside the kind check, which gives the
                // same result as the nurse block: no neurologists for a department with
                // NoDiagnoses set.
                if (!gameDBDepartment.NoDiagnoses)
                {
                    for (int i = availableCharacters.m_availableNeurologists.Count; i < numberOfCharactersForHire; i++)
                    {
                        var employee = LopitalEntityFactory.CreateCharacterLabSpecialist(gameDBDepartment, null, Vector2i.ZERO_VECTOR, 2, 4, Database.Instance.GetEntry<GameDBSkill>("SKILL_LAB_SPECIALIST_SPEC_NEUROLOGY"));
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredForDepartment = gameDBDepartment;
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredLevel = employee.GetComponent<EmployeeComponent>().m_state.m_level;
                        employee.GetComponent<EmployeeComponent>().m_state.m_hiredSalaryRandomization = UnityEngine.Random.Range(0f, 1f);
                        availableCharacters.m_availableNeurologists.Add(employee);
                        PortraitManager.Instance.CreatePortraitSlot(employee);
                        employee.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterNeurolog;
                    }
                }

            }
            if (forceAllcharacters || characterType == LopitalTypes.CharacterCardiolog)
            {
                for (int i = availableCharacters.m_availableCardiologists.Count; i < numberOfCharactersForHire; i++)
                {
                    // Cardiologists are ungated, so even a NoDiagnoses department gets them.
                    var employee = LopitalEntityFactory.CreateCharacterLabSpecialist(gameDBDepartment, null, Vector2i.ZERO_VECTOR, 2, 4, Database.Instance.GetEntry<GameDBSkill>("SKILL_LAB_SPECIALIST_SPEC_CARDIOLOGY"));
                    employee.GetComponent<EmployeeComponent>().m_state.m_hiredForDepartment = gameDBDepartment;
                    employee.GetComponent<EmployeeComponent>().m_state.m_hiredLevel = employee.GetComponent<EmployeeComponent>().m_state.m_level;
                    employee.GetComponent<EmployeeComponent>().m_state.m_hiredSalaryRandomization = UnityEngine.Random.Range(0f, 1f);
                    availableCharacters.m_availableCardiologists.Add(employee);
                    PortraitManager.Instance.CreatePortraitSlot(employee);
                    employee.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterCardiolog;
                }
            }
            // Normal janitors are generated for every department, with bounds 1 and 4 and no
            // specialization.
            if (forceAllcharacters || characterType == LopitalTypes.CharacterJanitor)
            {
                for (int i = availableCharacters.m_availableNormalJanitors.Count; i < numberOfCharactersForHire; i++)
                {
                    var employee = LopitalEntityFactory.CreateCharacterJanitor(null, Vector2i.ZERO_VECTOR, 1, 4);
                    employee.GetComponent<EmployeeComponent>().m_state.m_hiredForDepartment = gameDBDepartment;
                    employee.GetComponent<EmployeeComponent>().m_state.m_hiredLevel = employee.GetComponent<EmployeeComponent>().m_state.m_level;
                    employee.GetComponent<EmployeeComponent>().m_state.m_hiredSalaryRandomization = UnityEngine.Random.Range(0f, 1f);
                    availableCharacters.m_availableNormalJanitors.Add(employee);
                    PortraitManager.Instance.CreatePortraitSlot(employee);
                    employee.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterJanitor;
                }
            }

        }
        /// <summary>
        /// Empties lists in a pool, destroying each candidate entity. No department flags are
        /// checked here: a list is cleared whenever its kind is selected or forceAllcharacters is
        /// true, and an empty list just stays empty. Called by Reset with the force flag to tear
        /// whole pools down.
        /// </summary>
        public void DestroyAvailableCharacters(AvailableCharacters availableCharacters, LopitalTypes characterType, bool forceAllcharacters = false)
        {
            if (forceAllcharacters || characterType == LopitalTypes.CharacterDoctor)
            {
                foreach (var portraitedEntity in availableCharacters.m_availableNormalDoctors)
                {
                    // Geometry is removed only when PortraitManager still has a slot for the
                    // entity; one without a slot is still destroyed.
                    if (PortraitManager.Instance.GetSlot(portraitedEntity) != null)
                    {
                        PortraitManager.Instance.DestroyPortraitGeometry(portraitedEntity);
                    }

                    // The portrait goes first and the entity second, so the geometry is released
                    // while the entity it belongs to still exists.
                    portraitedEntity.Destroy();
                }
                // Cleared only after the loop ends, because the list is being enumerated while its
                // entities are destroyed; afterwards the pool holds no references to the destroyed
                // entities.
                availableCharacters.m_availableNormalDoctors.Clear();
            }
            if (forceAllcharacters || characterType == LopitalTypes.CharacterDoctorWithInterns)
            {
                foreach (var portraitedEntity in availableCharacters.m_availableDoctorsWithInterns)
                {
                    if (PortraitManager.Instance.GetSlot(portraitedEntity) != null)
                    {
                        PortraitManager.Instance.DestroyPortraitGeometry(portraitedEntity);
                    }

                    portraitedEntity.Destroy();
                }
                availableCharacters.m_availableDoctorsWithInterns.Clear();
            }
            if (forceAllcharacters || characterType == LopitalTypes.CharacterSurgeon)
            {
                foreach (var portraitedEntity in availableCharacters.m_availableSurgeons)
                {
                    if (PortraitManager.Instance.GetSlot(portraitedEntity) != null)
                    {
                        PortraitManager.Instance.DestroyPortraitGeometry(portraitedEntity);
                    }

                    portraitedEntity.Destroy();
                }
                // Surgeon lists are cleared even for departments that never generate surgeons;
                // such lists are already empty.
                availableCharacters.m_availableSurgeons.Clear();
            }
            if (forceAllcharacters || characterType == LopitalTypes.CharacterAnesteziologist)
            {
                foreach (var portraitedEntity in availableCharacters.m_availableAnesteziologists)
                {
                    if (PortraitManager.Instance.GetSlot(portraitedEntity) != null)
                    {
                        PortraitManager.Instance.DestroyPortraitGeometry(portraitedEntity);
                    }

                    portraitedEntity.Destroy();
                }
                availableCharacters.m_availableAnesteziologists.Clear();
            }
            if (forceAllcharacters || characterType == LopitalTypes.CharacterAdvancedDiagnoses)
            {
                foreach (var portraitedEntity in availableCharacters.m_availableAdvancedDiagnoses)
                {
                    if (PortraitManager.Instance.GetSlot(portraitedEntity) != null)
                    {
                        PortraitManager.Instance.DestroyPortraitGeometry(portraitedEntity);
                    }

                    portraitedEntity.Destroy();
                }
                availableCharacters.m_availableAdvancedDiagnoses.Clear();
            }
            if (forceAllcharacters || characterType == LopitalTypes.CharacterNurse)
            {
                foreach (var portraitedEntity in availableCharacters.m_availableNormalNurses)
                {
                    if (PortraitManager.Instance.GetSlot(portraitedEntity) != null)
                    {
                        PortraitManager.Instance.DestroyPortraitGeometry(portraitedEntity);
                    }

                    portraitedEntity.Destroy();
                }
                // Nurse kinds are cleared the same way as doctors.
                availableCharacters.m_availableNormalNurses.Clear();
            }
            if (forceAllcharacters || characterType == LopitalTypes.CharacterReceptionist)
            {
                foreach (var portraitedEntity in availableCharacters.m_availableReceptionists)
                {
                    if (PortraitManager.Instance.GetSlot(portraitedEntity) != null)
                    {
                        PortraitManager.Instance.DestroyPortraitGeometry(portraitedEntity);
                    }

                    portraitedEntity.Destroy();
                }
                availableCharacters.m_availableReceptionists.Clear();
            }
            if (forceAllcharacters || characterType == LopitalTypes.CharacterSurgeryNurse)
            {
                foreach (var portraitedEntity in availableCharacters.m_availableSurgeryNurses)
                {
                    if (PortraitManager.Instance.GetSlot(portraitedEntity) != null)
                    {
                        PortraitManager.Instance.DestroyPortraitGeometry(portraitedEntity);
                    }

                    portraitedEntity.Destroy();
                }
                availableCharacters.m_availableSurgeryNurses.Clear();
            }
            if (forceAllcharacters || characterType == LopitalTypes.CharacterSpecialistNurse)
            {
                foreach (var portraitedEntity in availableCharacters.m_availableSpecialistNurses)
                {
                    if (PortraitManager.Instance.GetSlot(portraitedEntity) != null)
                    {
                        PortraitManager.Instance.DestroyPortraitGeometry(portraitedEntity);
                    }

                    portraitedEntity.Destroy();
                }
                availableCharacters.m_availableSpecialistNurses.Clear();
            }
            if (forceAllcharacters || characterType == LopitalTypes.CharacterTechnologist)
            {
                foreach (var portraitedEntity in availableCharacters.m_availableTechnologists)
                {
                    if (PortraitManager.Instance.GetSlot(portraitedEntity) != null)
                    {
                        PortraitManager.Instance.DestroyPortraitGeometry(portraitedEntity);
                    }

                    portraitedEntity.Destroy();
                }
                // Lab specialist kinds follow, in an order that differs from generation; the order
                // has no effect because each list is handled on its own.
                availableCharacters.m_availableTechnologists.Clear();
            }
            if (forceAllcharacters || characterType == LopitalTypes.CharacterUSGTechnologist)
            {
                foreach (var portraitedEntity in availableCharacters.m_availableUSGTechnologists)
                {
                    if (PortraitManager.Instance.GetSlot(portraitedEntity) != null)
                    {
                        PortraitManager.Instance.DestroyPortraitGeometry(portraitedEntity);
                    }

                    portraitedEntity.Destroy();
                }
                availableCharacters.m_availableUSGTechnologists.Clear();
            }
            if (forceAllcharacters || characterType == LopitalTypes.CharacterAdvancedBiochemist)
            {
                foreach (var portraitedEntity in availableCharacters.m_availableAdvancedBiochemists)
                {
                    if (PortraitManager.Instance.GetSlot(portraitedEntity) != null)
                    {
                        PortraitManager.Instance.DestroyPortraitGeometry(portraitedEntity);
                    }

                    portraitedEntity.Destroy();
                }
                availableCharacters.m_availableAdvancedBiochemists.Clear();
            }
            if (forceAllcharacters || characterType == LopitalTypes.CharacterNeurolog)
            {
                foreach (var portraitedEntity in availableCharacters.m_availableNeurologists)
                {
                    if (PortraitManager.Instance.GetSlot(portraitedEntity) != null)
                    {
                        PortraitManager.Instance.DestroyPortraitGeometry(portraitedEntity);
                    }

                    portraitedEntity.Destroy();
                }
                availableCharacters.m_availableNeurologists.Clear();
            }
            if (forceAllcharacters || characterType == LopitalTypes.CharacterCardiolog)
            {
                foreach (var portraitedEntity in availableCharacters.m_availableCardiologists)
                {
                    if (PortraitManager.Instance.GetSlot(portraitedEntity) != null)
                    {
                        PortraitManager.Instance.DestroyPortraitGeometry(portraitedEntity);
                    }

                    portraitedEntity.Destroy();
                }
                availableCharacters.m_availableCardiologists.Clear();
            }
            if (forceAllcharacters || characterType == LopitalTypes.CharacterRadiolog)
            {
                foreach (var portraitedEntity in availableCharacters.m_availableRadiologists)
                {
                    if (PortraitManager.Instance.GetSlot(portraitedEntity) != null)
                    {
                        PortraitManager.Instance.DestroyPortraitGeometry(portraitedEntity);
                    }

                    portraitedEntity.Destroy();
                }
                availableCharacters.m_availableRadiologists.Clear();
            }
            if (forceAllcharacters || characterType == LopitalTypes.CharacterJanitor)
            {
                foreach (var portraitedEntity in availableCharacters.m_availableNormalJanitors)
                {
                    if (PortraitManager.Instance.GetSlot(portraitedEntity) != null)
                    {
                        PortraitManager.Instance.DestroyPortraitGeometry(portraitedEntity);
                    }

                    portraitedEntity.Destroy();
                }
                // Normal janitors are cleared before the three kinds gated by
                // NoSpecificStaffRequired.
                availableCharacters.m_availableNormalJanitors.Clear();
            }
            if (forceAllcharacters || characterType == LopitalTypes.CharacterPharmacologist)
            {
                foreach (var portraitedEntity in availableCharacters.m_availablePharmacologists)
                {
                    if (PortraitManager.Instance.GetSlot(portraitedEntity) != null)
                    {
                        PortraitManager.Instance.DestroyPortraitGeometry(portraitedEntity);
                    }

                    portraitedEntity.Destroy();
                }
                availableCharacters.m_availablePharmacologists.Clear();
            }
            if (forceAllcharacters || characterType == LopitalTypes.CharacterVendorJanitor)
            {
                foreach (var portraitedEntity in availableCharacters.m_availableVendorJanitors)
                {
                    if (PortraitManager.Instance.GetSlot(portraitedEntity) != null)
                    {
                        PortraitManager.Instance.DestroyPortraitGeometry(portraitedEntity);
                    }

                    portraitedEntity.Destroy();
                }
                availableCharacters.m_availableVendorJanitors.Clear();
            }
            if (forceAllcharacters || characterType == LopitalTypes.CharacterManagerJanitor)
            {
                foreach (var portraitedEntity in availableCharacters.m_availableManagerJanitors)
                {
                    if (PortraitManager.Instance.GetSlot(portraitedEntity) != null)
                    {
                        PortraitManager.Instance.DestroyPortraitGeometry(portraitedEntity);
                    }

                    portraitedEntity.Destroy();
                }
                // The manager janitor list is the last one cleared.
                availableCharacters.m_availableManagerJanitors.Clear();
            }
        }
        /// <summary>
        /// Runs each department's own day-start step on its pool, then tops every list back up with
        /// the force flag. Since generation fills only the shortfall, a list the day-start step
        /// left full gains nothing and one it shortened is refilled in the same call.
        /// </summary>
        public void OnDayStart()
        {
            foreach (GameDBDepartment gameDBDepartment in Database.Instance.GetEntries<GameDBDepartment>())
            {
                // Must run before the generation call so that anything this step changes in the
                // pool is refilled before the day continues.
                m_availableCharacters[gameDBDepartment].OnDayStart();
                GenerateAvailableCharacters(m_availableCharacters[gameDBDepartment], gameDBDepartment, LopitalTypes.CharacterLast, true);
            }
        }
        /// <summary>
        /// The candidate picked for hiring. It has to be set before Hire, which reads it throughout
        /// and sets it back to null at the end.
        /// </summary>
        public GLib.Entity HiredCharacter
        {
            get
            {
                return m_hiredCharacter;
            }
            set
            {
                m_hiredCharacter = value;
            }
        }
        /// <summary>
        /// Turns HiredCharacter into a working employee at position on floor. The caller must set
        /// HiredCharacter, m_workspace and m_shift first. The character's own m_hiredForDepartment,
        /// not the department argument, decides which pool it leaves and which is refilled, while
        /// the department argument supplies dress colors and which departments are validated.
        /// </summary>
        public void Hire(Department department, Floor floor, Vector2i position)
        {
            m_hiredCharacter.GetComponent<AnimModelComponent>().PlayAnimation("stand_idle", true);

            // The character enters the hospital at the given tile and floor, replacing the zero
            // tile and missing floor it was generated with.
            m_hiredCharacter.GetComponent<WalkComponent>().AddToHospital(position, floor);
            floor.AddCharacter(m_hiredCharacter);
            // The hire counter goes up by one for every hire; the alcoholic counter only when the
            // perk set holds PERK_ALCOHOLISM.
            PlayerStatistics.Instance.IncrementStatistic("STAT_HIRE", 1);
            if (m_hiredCharacter.GetComponent<PerkComponent>().m_perkSet.HasPerk("PERK_ALCOHOLISM"))
            {
                PlayerStatistics.Instance.IncrementStatistic("STAT_HIRE_ALCOHOLIC", 1);
            }

            // The department is read from the candidate's state here and keys both the pool
            // removal and the regeneration below.
            GameDBDepartment hiredForDepartment = m_hiredCharacter.GetComponent<EmployeeComponent>().m_state.m_hiredForDepartment.Entry;
            // Shift, floor index and workplace are copied from the manager's fields onto the
            // employee state before FindWorkplace runs, so that call sees them.
            m_hiredCharacter.GetComponent<EmployeeComponent>().m_state.m_shift = m_shift;
            m_hiredCharacter.GetComponent<EmployeeComponent>().m_state.m_workPlaceFloorIndex = floor.m_floorIndex;
            m_hiredCharacter.GetComponent<EmployeeComponent>().m_state.m_workPlace = m_workspace;
            m_hiredCharacter.GetComponent<EmployeeComponent>().FindWorkplace();
            // Roles are reset before CacheRoleCount so the cached count matches the reset roles.
            m_hiredCharacter.GetComponent<EmployeeComponent>().ResetRoles();
            m_hiredCharacter.GetComponent<EmployeeComponent>().CacheRoleCount();
            // A character hired more than half an hour after the staff lunch schedule ends is
            // marked as having had lunch. Worked case: if EndTime is 13.0, a hire at 13.6 hours
            // passes 13.5 and sets m_hadLunch; a hire at 13.4 does not.
            if (DayTime.Instance.GetDayTimeHours() > Database.Instance.GetEntry<GameDBSchedule>("SCHEDULE_STAFF_LUNCH").EndTime + 0.5f)
            {
                // Only the first matching behavior is updated; a character with none of the four
                // behaviors gets no lunch flag.
                if (m_hiredCharacter.GetComponent<BehaviorDoctor>() != null)
                {
                    m_hiredCharacter.GetComponent<BehaviorDoctor>().m_state.m_hadLunch = true;
                }
                else if (m_hiredCharacter.GetComponent<BehaviorNurse>() != null)
                {
                    m_hiredCharacter.GetComponent<BehaviorNurse>().m_state.m_hadLunch = true;
                }
                else if (m_hiredCharacter.GetComponent<BehaviorLabSpecialist>() != null)
                {
                    m_hiredCharacter.GetComponent<BehaviorLabSpecialist>().m_state.m_hadLunch = true;
                }
                else if (m_hiredCharacter.GetComponent<BehaviorJanitor>() != null)
                {
                    m_hiredCharacter.GetComponent<BehaviorJanitor>().m_state.m_hadLunch = true;
                }
            }

            // The clinic doctor color is the default, so a character with none of the four
            // behaviors keeps it.
            var color = department.m_departmentPersistentData.m_dressCodes[DressCodeCategories.DRESS_CODE_DOCTORS_CLINIC];
            if (m_hiredCharacter.GetComponent<BehaviorDoctor>() != null)
            {
                // A doctor whose home room type is the on-call room wears the on-call dress code;
                // every other doctor wears the clinic one.
                if (m_hiredCharacter.GetComponent<EmployeeComponent>().GetHomeRoomType() == Database.Instance.GetEntry<GameDBRoomType>("ROOM_TYPE_ON_CALL_ROOM"))
                {
                    // wearing on call clothes

                    color = department.m_departmentPersistentData.m_dressCodes[DressCodeCategories.DRESS_CODE_DOCTORS_ON_CALL];
                }
                else
                {
                    color = department.m_departmentPersistentData.m_dressCodes[DressCodeCategories.DRESS_CODE_DOCTORS_CLINIC];
                }
            }
            else if (m_hiredCharacter.GetComponent<BehaviorNurse>() != null)
            {
                color = department.m_departmentPersistentData.m_dressCodes[DressCodeCategories.DRESS_CODE_NURSES];
            }
            else if (m_hiredCharacter.GetComponent<BehaviorLabSpecialist>() != null)
            {
                color = department.m_departmentPersistentData.m_dressCodes[DressCodeCategories.DRESS_CODE_TECHNOLOGISTS];
            }
            else if (m_hiredCharacter.GetComponent<BehaviorJanitor>() != null)
            {
                // Janitors take the janitor dress code, and the hospital's janitor bosses are
                // updated at once so the new janitor is counted.
                color = department.m_departmentPersistentData.m_dressCodes[DressCodeCategories.DRESS_CODE_JANITORS];
                Hospital.Instance.UpdateJanitorBosses();
            }
            // Coat and pants get the same RGB taken from the dress code color, written into the
            // default clothes.
            m_hiredCharacter.GetComponent<AnimModelComponent>().m_state.m_defaultClothes.m_colorClothesCoat = new Vector3(color.R, color.G, color.B);
            m_hiredCharacter.GetComponent<AnimModelComponent>().m_state.m_defaultClothes.m_colorClothesPants = new Vector3(color.R, color.G, color.B);
            // Reverting to the default clothes applies the colors just written; without it they
            // would only be stored.
            m_hiredCharacter.GetComponent<AnimModelComponent>().RevertToDefaultClothes(false);

            // The hire removes one candidate and regenerates only its kind, without the force
            // flag. Worked case: with three surgeons offered and one hired, the list drops to 2
            // and one new surgeon is generated, bringing it back to 3.
            m_availableCharacters[hiredForDepartment].RemoveCharacter(m_hiredCharacter);
            // The employee type is read here, while m_hiredCharacter is still set; after the next
            // line it is null.
            GenerateAvailableCharacters(m_availableCharacters[hiredForDepartment], hiredForDepartment, m_hiredCharacter.GetComponent<EmployeeComponent>().m_state.m_employeeType, false);
            // Cleared so a second Hire cannot reuse the same character; the caller must set
            // HiredCharacter again before the next hire.
            m_hiredCharacter = null;

            // Every patient examination list is marked dirty, so they are rebuilt with the new
            // staff member.
            Hospital.Instance.DirtyAllPatientExamintionLists();
            // Hiring into the department looked up as DPT_ICU validates every department in the
            // hospital; any other hire validates only the department passed in.
            if (department.GetDepartmentType() == Database.Instance.GetEntry<GameDBDepartment>("DPT_ICU"))
            {
                foreach (Department dept in Hospital.Instance.m_departments)
                {
                    dept.Validate();
                }
            }
            else
            {
                department.Validate();
            }
            // Insurance requirements and objectives are updated immediately, after the staff
            // change and validation.
            InsuranceManager.Instance.UpdateInsuranceCompanyRequirementsAndObjectives(InsuranceCheckMode.IMMEDIATE);
        }
        /// <summary>
        /// Flattens every department's pool into one entity list for saving. Pools are not split by
        /// department in the result: each entity carries its department in m_hiredForDepartment,
        /// which Load uses to find the pool again.
        /// </summary>
        public EntityListSave CreateEntityListSave()
        {
            EntityListSave entityListSave = new EntityListSave();
            // Iterates the map's stored keys, so every department that currently has a pool is
            // saved, whether or not its lists are empty.
            foreach (GameDBPointer<GameDBDepartment> gameDBPointerDept in m_availableCharacters.m_keys)
            {
                GameDBDepartment department = gameDBPointerDept.Entry;
                // Indexed with the resolved entry, the same way the other methods look pools up.
                AvailableCharacters availableCharacters = m_availableCharacters[department];
                foreach (GLib.Entity entity in availableCharacters.m_availableNormalDoctors)
                {
                    // The kind is stamped from list membership before saving, overwriting the
                    // state's current value, so Load routes each entity back to the list it came
                    // from.
                    entity.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterDoctor;
                    entityListSave.m_entities.Add(new EntitySave(entity));
                }
                foreach (GLib.Entity entity in availableCharacters.m_availableDoctorsWithInterns)
                {
                    entity.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterDoctorWithInterns;
                    entityListSave.m_entities.Add(new EntitySave(entity));
                }
                foreach (GLib.Entity entity in availableCharacters.m_availableSurgeons)
                {
                    entity.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterSurgeon;
                    entityListSave.m_entities.Add(new EntitySave(entity));
                }
                foreach (GLib.Entity entity in availableCharacters.m_availableAnesteziologists)
                {
                    entity.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterAnesteziologist;
                    entityListSave.m_entities.Add(new EntitySave(entity));
                }
                foreach (GLib.Entity entity in availableCharacters.m_availableAdvancedDiagnoses)
                {
                    entity.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterAdvancedDiagnoses;
                    entityListSave.m_entities.Add(new EntitySave(entity));
                }
                foreach (GLib.Entity entity in availableCharacters.m_availableNormalNurses)
                {
                    entity.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterNurse;
                    entityListSave.m_entities.Add(new EntitySave(entity));
                }

                // Receptionists are stamped with their own kind although they are nurse entities;
                // Load tells them apart from other nurses by this value.
                foreach (GLib.Entity entity in availableCharacters.m_availableReceptionists)
                {
                    entity.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterReceptionist;
                    entityListSave.m_entities.Add(new EntitySave(entity));
                }
                foreach (GLib.Entity entity in availableCharacters.m_availableSurgeryNurses)
                {
                    entity.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterSurgeryNurse;
                    entityListSave.m_entities.Add(new EntitySave(entity));
                }
                foreach (GLib.Entity entity in availableCharacters.m_availableSpecialistNurses)
                {
                    entity.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterSpecialistNurse;
                    entityListSave.m_entities.Add(new EntitySave(entity));
                }
                foreach (GLib.Entity entity in availableCharacters.m_availableTechnologists)
                {
                    entity.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterTechnologist;
                    entityListSave.m_entities.Add(new EntitySave(entity));
                }
                foreach (GLib.Entity entity in availableCharacters.m_availableUSGTechnologists)
                {
                    entity.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterUSGTechnologist;
                    entityListSave.m_entities.Add(new EntitySave(entity));
                }
                foreach (GLib.Entity entity in availableCharacters.m_availableAdvancedBiochemists)
                {
                    entity.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterAdvancedBiochemist;
                    entityListSave.m_entities.Add(new EntitySave(entity));
                }
                foreach (GLib.Entity entity in availableCharacters.m_availableNeurologists)
                {
                    entity.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterNeurolog;
                    entityListSave.m_entities.Add(new EntitySave(entity));
                }
                foreach (GLib.Entity entity in availableCharacters.m_availableCardiologists)
                {
                    entity.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterCardiolog;
                    entityListSave.m_entities.Add(new EntitySave(entity));
                }
                foreach (GLib.Entity entity in availableCharacters.m_availableRadiologists)
                {
                    entity.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterRadiolog;
                    entityListSave.m_entities.Add(new EntitySave(entity));
                }
                // The save order between kinds does not matter, because Load routes by behavior
                // and stamped kind, not by position in the list.
                foreach (GLib.Entity entity in availableCharacters.m_availableNormalJanitors)
                {
                    entity.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterJanitor;
                    entityListSave.m_entities.Add(new EntitySave(entity));
                }
                foreach (GLib.Entity entity in availableCharacters.m_availablePharmacologists)
                {
                    entity.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterPharmacologist;
                    entityListSave.m_entities.Add(new EntitySave(entity));
                }
                foreach (GLib.Entity entity in availableCharacters.m_availableVendorJanitors)
                {
                    entity.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterVendorJanitor;
                    entityListSave.m_entities.Add(new EntitySave(entity));
                }
                foreach (GLib.Entity entity in availableCharacters.m_availableManagerJanitors)
                {
                    entity.GetComponent<EmployeeComponent>().m_state.m_employeeType = LopitalTypes.CharacterManagerJanitor;
                    entityListSave.m_entities.Add(new EntitySave(entity));
                }
            }
            // The caller owns the returned list; the pools keep their entities, which stay alive
            // after saving.
            return entityListSave;
        }
        /// <summary>
        /// Rebuilds the pools from a saved entity list. Reset first destroys the current candidates
        /// and creates empty pools. No generation runs here, so after Load the pools hold exactly
        /// the saved candidates until a generation call tops them up. A null save or a null entity
        /// list leaves every pool empty.
        /// </summary>
        public void Load(EntityListSave entityListSave, Floor floor)
        {
            Reset();
            if (entityListSave != null && entityListSave.m_entities != null)
            {
                foreach (EntitySave entitySave in entityListSave.m_entities)
                {
                    // Each saved entity is recreated on the given floor before its department is
                    // checked.
                    GLib.Entity entity = LopitalEntityFactory.LoadEntity(entitySave, floor);
                    EmployeeComponent employeeComponent = entity.GetComponent<EmployeeComponent>();
                    // A candidate whose department entry has been deleted from the database is
                    // logged and skipped; it joins no pool and gets no portrait slot.
                    if (employeeComponent.m_state.m_hiredForDepartment.IsDeleted)
                    {
                        UnityEngine.Debug.LogWarning("Ignored characters for hire from a missing DPT");
                        continue;
                    }
                    // uint.MaxValue sets all 32 bits of m_allowedRolesFlags, so every role flag is
                    // allowed for a loaded candidate.
                    employeeComponent.m_state.m_allowedRolesFlags = uint.MaxValue;
                    // The role count is cached only after the flags are set, so it reflects the
                    // all-bits value.
                    employeeComponent.CacheRoleCount();
                    // The pool must exist for this department; Reset has just created one for
                    // every department the database returns.
                    AvailableCharacters availableCharacters = m_availableCharacters[employeeComponent.m_state.m_hiredForDepartment.Entry];
                    // Routing checks the behavior component first and then the stamped kind; only
                    // the combinations listed here put the entity into a list.
                    if (entity.GetComponent<BehaviorDoctor>() != null)
                    {
                        if (entity.GetComponent<EmployeeComponent>().m_state.m_employeeType == LopitalTypes.CharacterDoctor)
                        {
                            availableCharacters.m_availableNormalDoctors.Add(entity);
                        }
                        else if (entity.GetComponent<EmployeeComponent>().m_state.m_employeeType == LopitalTypes.CharacterDoctorWithInterns)
                        {
                            availableCharacters.m_availableDoctorsWithInterns.Add(entity);
                        }
                        else if (entity.GetComponent<EmployeeComponent>().m_state.m_employeeType == LopitalTypes.CharacterSurgeon)
                        {
                            availableCharacters.m_availableSurgeons.Add(entity);
                        }
                        else if (entity.GetComponent<EmployeeComponent>().m_state.m_employeeType == LopitalTypes.CharacterAnesteziologist)
                        {
                            availableCharacters.m_availableAnesteziologists.Add(entity);
                        }
                        else if (entity.GetComponent<EmployeeComponent>().m_state.m_employeeType == LopitalTypes.CharacterAdvancedDiagnoses)
                        {
                            availableCharacters.m_availableAdvancedDiagnoses.Add(entity);
                        }
                    }
                    else if (entity.GetComponent<BehaviorNurse>() != null)
                    {
                        // Receptionists, surgery nurses and specialist nurses are nurse entities,
                        // so they are all found under the nurse branch.
                        if (entity.GetComponent<EmployeeComponent>().m_state.m_employeeType == LopitalTypes.CharacterNurse)
                        {
                            availableCharacters.m_availableNormalNurses.Add(entity);
                        }
                        else if (entity.GetComponent<EmployeeComponent>().m_state.m_employeeType == LopitalTypes.CharacterSurgeryNurse)
                        {
                            availableCharacters.m_availableSurgeryNurses.Add(entity);
                        }
                        else if (entity.GetComponent<EmployeeComponent>().m_state.m_employeeType == LopitalTypes.CharacterSpecialistNurse)
                        {
                            availableCharacters.m_availableSpecialistNurses.Add(entity);
                        }
                        else if (entity.GetComponent<EmployeeComponent>().m_state.m_employeeType == LopitalTypes.CharacterReceptionist)
                        {
                            availableCharacters.m_availableReceptionists.Add(entity);
                        }
                    }
                    else if (entity.GetComponent<BehaviorJanitor>() != null)
                    {
                        // Vendor and manager janitors are janitor entities, sorted by their
                        // stamped kind.
                        if (entity.GetComponent<EmployeeComponent>().m_state.m_employeeType == LopitalTypes.CharacterJanitor)
                        {
                            availableCharacters.m_availableNormalJanitors.Add(entity);
                        }
                        else if (entity.GetComponent<EmployeeComponent>().m_state.m_employeeType == LopitalTypes.CharacterVendorJanitor)
                        {
                            availableCharacters.m_availableVendorJanitors.Add(entity);
                        }
                        else if (entity.GetComponent<EmployeeComponent>().m_state.m_employeeType == LopitalTypes.CharacterManagerJanitor)
                        {
                            availableCharacters.m_availableManagerJanitors.Add(entity);
                        }
                    }
                    else if (entity.GetComponent<BehaviorLabSpecialist>() != null)
                    {
                        // Pharmacologists are lab specialist entities, so they are routed from
                        // this branch.
                        if (entity.GetComponent<EmployeeComponent>().m_state.m_employeeType == LopitalTypes.CharacterTechnologist)
                        {
                            availableCharacters.m_availableTechnologists.Add(entity);
                        }
                        else if (entity.GetComponent<EmployeeComponent>().m_state.m_employeeType == LopitalTypes.CharacterUSGTechnologist)
                        {
                            availableCharacters.m_availableUSGTechnologists.Add(entity);
                        }
                        else if (entity.GetComponent<EmployeeComponent>().m_state.m_employeeType == LopitalTypes.CharacterAdvancedBiochemist)
                        {
                            availableCharacters.m_availableAdvancedBiochemists.Add(entity);
                        }
                        else if (entity.GetComponent<EmployeeComponent>().m_state.m_employeeType == LopitalTypes.CharacterCardiolog)
                        {
                            availableCharacters.m_availableCardiologists.Add(entity);
                        }
                        else if (entity.GetComponent<EmployeeComponent>().m_state.m_employeeType == LopitalTypes.CharacterNeurolog)
                        {
                            availableCharacters.m_availableNeurologists.Add(entity);
                        }
                        else if (entity.GetComponent<EmployeeComponent>().m_state.m_employeeType == LopitalTypes.CharacterRadiolog)
                        {
                            availableCharacters.m_availableRadiologists.Add(entity);
                        }
                        else if (entity.GetComponent<EmployeeComponent>().m_state.m_employeeType == LopitalTypes.CharacterPharmacologist)
                        {
                            availableCharacters.m_availablePharmacologists.Add(entity);
                        }
                    }
                    // A portrait slot is created for every entity not skipped above, matching what
                    // generation does for new candidates.
                    PortraitManager.Instance.CreatePortraitSlot(entity);
                    // A saved specialization whose database skill has been deleted is logged and
                    // set to null; specialization 1 and 2 are checked separately, so one can
                    // survive while the other is cleared.
                    if (entity.GetComponent<EmployeeComponent>().m_state.m_skillSet.m_specialization1 != null && entity.GetComponent<EmployeeComponent>().m_state.m_skillSet.m_specialization1.m_gameDBSkill.IsDeleted)
                    {
                        UnityEngine.Debug.LogWarning("Deleted broken specializaiton 1");
                        entity.GetComponent<EmployeeComponent>().m_state.m_skillSet.m_specialization1 = null;
                    }
                    if (entity.GetComponent<EmployeeComponent>().m_state.m_skillSet.m_specialization2 != null && entity.GetComponent<EmployeeComponent>().m_state.m_skillSet.m_specialization2.m_gameDBSkill.IsDeleted)
                    {
                        UnityEngine.Debug.LogWarning("Deleted broken specializaiton 2");
                        entity.GetComponent<EmployeeComponent>().m_state.m_skillSet.m_specialization2 = null;
                    }
                }
            }
        }
        /// <summary>
        /// The candidate picked for hiring, exposed through HiredCharacter and cleared at the end
        /// of Hire.
        /// </summary>
        private GLib.Entity m_hiredCharacter;
        /// <summary>
        /// One pool per department, keyed by department pointer; rebuilt by Reset and filled by the
        /// generation methods and Load.
        /// </summary>
        public FakeMap<GameDBPointer<GameDBDepartment>, AvailableCharacters> m_availableCharacters;
        /// <summary>
        /// Workplace copied onto the employee state by Hire; it must be set before Hire is called.
        /// </summary>
        public EntityIDPointer<TileObject> m_workspace;
        /// <summary>
        /// Shift copied onto the employee state by Hire; it must be set before Hire is called.
        /// </summary>
        public Shift m_shift;
    }
}
