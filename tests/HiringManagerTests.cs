/*
 * Checks hiring-pool generation, daily turnover, reset, hiring and save/load on TestWorld data.
 * Roles gives the expected specialization and level range at each AllLists index. Helpers look
 * pools up by department ID, flatten every candidate, and describe each list as strings so whole
 * pools can be compared across save and load. Each test generates the pools first, then changes a
 * setting, the clock or the database to exercise one behaviour.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using GLib;
using UnityEngine;
using Xunit;
using static Lopital.LopitalTypes;

namespace Lopital.Tests
{
    public class HiringManagerTests
    {
        // Per role list, in LopitalTypes order: specialization ("" none, null the department's first
        // second one) and level range, upper bound excluded (0: the department's MinDoctorLevel, >= 1).
        private static readonly (string Skill, int Min, int Max)[] Roles =
        {
            ("", 2, 6), ("", 0, 6), ("SKILL_DOC_SPEC_SURGERY", 4, 6), ("SKILL_DOC_SPEC_ANESTHESIOLOGY", 4, 6), (null, 4, 6),
            ("", 1, 4), ("SKILL_NURSE_SPEC_RECEPTIONIST", 2, 4), ("SKILL_NURSE_SPEC_MEDICAL_SURGERY", 2, 4),
            ("SKILL_NURSE_SPEC_CLINICAL_SPECIALIST", 2, 4), ("", 1, 4), ("SKILL_LAB_SPECIALIST_SPEC_USG", 2, 4),
            ("SKILL_LAB_SPECIALIST_SPEC_BIOCHEMISTRY", 2, 4), ("SKILL_LAB_SPECIALIST_SPEC_NEUROLOGY", 2, 4),
            ("SKILL_LAB_SPECIALIST_SPEC_CARDIOLOGY", 2, 4), ("SKILL_LAB_SPECIALIST_SPEC_RADIOLOGY", 2, 4), ("", 1, 4),
            ("DLC_SKILL_LAB_SPECIALIST_SPEC_PHARMACOLOGY", 2, 4), ("DLC_SKILL_JANITOR_SPEC_VENDOR", 2, 4), ("DLC_SKILL_JANITOR_SPEC_MANAGER", 2, 4)
        };

        /// <summary>
        /// The array index of each list equals its LopitalTypes value, which the loops below rely
        /// on.
        /// </summary>
        private static List<Entity>[] Lists(AvailableCharacters a) => a.AllLists().ToArray();

        /// <summary>
        /// A pointer built from the department ID serves as the key, so lookup works by ID alone.
        /// </summary>
        private static AvailableCharacters Pool(string id) => HiringManager.Instance.m_availableCharacters[new GameDBPointer<GameDBDepartment>(id)];

        private static IEnumerable<string> PoolIDs() => HiringManager.Instance.m_availableCharacters.m_keys.Select(key => key.XmlID);

        /// <summary>
        /// Candidates are flattened in pool key order, then list order, then list position, so two
        /// calls compare in a stable order.
        /// </summary>
        private static List<Entity> Candidates() => PoolIDs().SelectMany(id => Lists(Pool(id))).SelectMany(list => list).ToList();

        private static EmployeeState Employee(Entity e) => e.GetComponent<EmployeeComponent>().m_state;

        // Type, level, hiring department and specialization of each candidate, list by list.
        private static string[][] Describe(string id) => Lists(Pool(id)).Select(list => list.Select(e => Employee(e).m_employeeType + " " + Employee(e).m_level
            + " " + Employee(e).m_hiredForDepartment.XmlID + " " + Employee(e).m_skillSet.m_specialization1?.m_gameDBSkill.XmlID).ToArray()).ToArray();

        [Fact]
        public void GenerationTopsUpTheRoleListsEachDepartmentsFlagsAllow()
        {
            // A department that needs no specific staff but runs diagnoses and has no doctors.
            TestWorld.Start(TestWorld.WriteDatabase(document => document.Root.Add(new XElement("Department",
                new XAttribute("ID", "DPT_TEST_CLINIC"), new XElement("NoSpecificStaffRequired", true)))));
            // These tables name, per department, the role lists that its flags keep empty. Every
            // other list must be filled.
            LopitalTypes[] doctors = { CharacterDoctor, CharacterDoctorWithInterns, CharacterSurgeon, CharacterAnesteziologist, CharacterAdvancedDiagnoses };
            LopitalTypes[] nonSpecific = { CharacterPharmacologist, CharacterVendorJanitor, CharacterManagerJanitor };
            var empty = new Dictionary<string, LopitalTypes[]>
            {
                { "DPT_EMERGENCY", [CharacterSurgeon, .. nonSpecific] },
                { "DPT_TRAUMATOLOGY", nonSpecific },
                { "DPT_ICU", [CharacterSurgeon, .. nonSpecific] },
                { "DPT_PHARMACY", [.. doctors, CharacterNurse, CharacterReceptionist, CharacterSurgeryNurse, CharacterSpecialistNurse, CharacterNeurolog] },
                { "DPT_TEST_CLINIC", doctors }
            };
            SettingsManager.Instance.m_gameSettings.m_numberOfCharactersForHire = 2;
            HiringManager.Instance.GenerateAllAvailableCharacters();
            List<Entity> first = Candidates();

            SettingsManager.Instance.m_gameSettings.m_numberOfCharactersForHire = 3;
            // Generating first with 2 and then with 3 must keep every earlier candidate, in the
            // same order, and only top lists up to the new size.
            HiringManager.Instance.GenerateAllAvailableCharacters();

            Assert.Equal(first, Candidates().Intersect(first));
            foreach (GameDBDepartment department in Database.Instance.GetEntries<GameDBDepartment>())
            {
                List<Entity>[] lists = Lists(Pool(department.DatabaseID));
                for (int i = 0; i < Roles.Length; i++)
                {
                    (LopitalTypes type, (string skill, int min, int max)) = ((LopitalTypes)i, Roles[i]);
                    // Each allowed list holds exactly 3 candidates, and each list left out stays
                    // at 0.
                    Assert.True(lists[i].Count == (empty[department.DatabaseID].Contains(type) ? 0 : 3), department.DatabaseID + " " + type);
                    // A minimum of 0 means the department's MinDoctorLevel, but never below 1.
                    // MinDoctorLevel 3 gives levels 3 to 5, and 0 gives 1 to 5.
                    min = min == 0 ? System.Math.Max(1, department.MinDoctorLevel) : min;
                    // If the department has no second specializations, skill stays null. Then only
                    // an empty list passes, since no specialization reads as "".
                    skill = skill ?? department.SecondDoctorSpecializations?[0].XmlID;
                    Assert.All(lists[i], e =>
                    {
                        Assert.Equal(type, Employee(e).m_employeeType);
                        Assert.Equal(department.DatabaseID, Employee(e).m_hiredForDepartment.XmlID);
                        // InRange includes both bounds, hence max - 1 for the exclusive upper
                        // bound.
                        Assert.InRange(Employee(e).m_level, min, max - 1);
                        Assert.Equal(skill, Employee(e).m_skillSet.m_specialization1?.m_gameDBSkill.XmlID ?? "");
                        Assert.Single(e.GetComponent<PerkComponent>().m_perkSet.m_perks);
                        // A portrait slot must exist for every generated candidate.
                        Assert.NotNull(PortraitManager.Instance.GetSlot(e));
                    });
                }
            }
        }

        [Fact]
        public void ANewDayLetsTheFirstCandidateOfEachListGoAndRefills()
        {
            TestWorld.Start();
            HiringManager.Instance.GenerateAllAvailableCharacters();
            List<Entity> nurses = Pool("DPT_ICU").m_availableNormalNurses;
            Entity leaving = nurses[0];
            Entity next = nurses[1];
            EntityIDPointer<Entity> pointer = leaving;
            // The clock starts at 23 h. Half an in-game hour reaches 23.5 h without a new day, so
            // the first nurse stays. The next full hour crosses midnight.
            DayTime.Instance.m_state.m_dayTimeHours = 23f;

            DayTime.Instance.Update(DayTime.REAL_SECONDS_PER_INGAME_HOUR / 2f);
            Assert.Same(leaving, nurses[0]);

            DayTime.Instance.Update(DayTime.REAL_SECONDS_PER_INGAME_HOUR);

            // The leaver is destroyed: its pointer no longer resolves and its portrait slot is
            // gone, so the former second nurse is now first.
            Assert.Null(pointer.GetEntity());
            Assert.Null(PortraitManager.Instance.GetSlot(leaving));
            Assert.Same(next, nurses[0]);
            // After the leaver goes, each list is refilled to the setting of 3 or stays empty.
            Assert.All(PoolIDs().SelectMany(id => Lists(Pool(id))), list => Assert.Contains(list.Count, new[] { 0, 3 }));
        }

        [Fact]
        public void ResetDestroysTheCandidatesAndLeavesEmptyPoolsForTheDatabaseLoadedNow()
        {
            TestWorld.Start();
            HiringManager.Instance.GenerateAllAvailableCharacters();
            List<Entity> before = Candidates();
            // The new database is loaded before Reset, so the rebuilt pool keys must come from it,
            // including the added department.
            Database.Instance.Load(TestWorld.WriteDatabase(document => document.Root.Add(
                new XElement("Department", new XAttribute("ID", "DPT_TEST_CLINIC")))));

            HiringManager.Instance.Reset();

            // Every old candidate is destroyed: Entity.Find no longer returns it and its portrait
            // slot is gone.
            Assert.All(before, e => Assert.True(Entity.Find(e.m_id) == null && PortraitManager.Instance.GetSlot(e) == null));
            Assert.Equal(["DPT_EMERGENCY", "DPT_TRAUMATOLOGY", "DPT_ICU", "DPT_PHARMACY", "DPT_TEST_CLINIC"], PoolIDs());
            Assert.Empty(Candidates());
        }

        private static Department Department(string id) => Hospital.Instance.m_departments.Find(d => d.GetDepartmentType().DatabaseID == id);

        private static Entity Hire(Entity candidate, string roomType, float hours, Floor floor)
        {
            DayTime.Instance.m_state.m_dayTimeHours = hours;
            HiringManager.Instance.HiredCharacter = candidate;
            HiringManager.Instance.m_workspace = new TileObject(Database.Instance.GetEntry<GameDBRoomType>(roomType));
            HiringManager.Instance.Hire(Department(Employee(candidate).m_hiredForDepartment.XmlID), floor, new Vector2i(3, 4));
            return candidate;
        }

        [Fact]
        public void HirePlacesTheCandidateAsStaffAndRefillsOnlyItsRoleList()
        {
            TestWorld.Start();
            HiringManager.Instance.GenerateAllAvailableCharacters();
            Floor floor = new Floor(1, new Vector2i(20, 20));
            Hospital.Instance.m_floors.Add(floor);
            // A patient on the same floor checks that a hire marks its examination list dirty.
            Entity patient = LopitalEntityFactory.CreateCharacterPatient(floor, new Vector2i(1, 1), null, PatientMobility.MOBILE, null, -1, null);
            floor.AddCharacter(patient);
            AvailableCharacters pool = Pool("DPT_TRAUMATOLOGY");
            Entity candidate = pool.m_availableNormalDoctors[1];
            // Giving the candidate the alcoholism perk makes the hire also count toward
            // STAT_HIRE_ALCOHOLIC.
            candidate.GetComponent<PerkComponent>().m_perkSet.m_perks = [Database.Instance.GetEntry<GameDBPerk>("PERK_ALCOHOLISM")];
            // These are copies of each list, so later comparisons are against the state before the
            // hire.
            List<Entity>[] before = Lists(pool).Select(list => list.ToList()).ToArray();
            // A larger setting tells the refilled list apart from the others.
            SettingsManager.Instance.m_gameSettings.m_numberOfCharactersForHire = 4;
            HiringManager.Instance.m_shift = Shift.NIGHT;

            // The hire is placed at 9 h on floor 1 at tile (3, 4) in a doctors' office.
            Hire(candidate, "ROOM_TYPE_DOCTORS_OFFICE", 9f, floor);

            Assert.Null(HiringManager.Instance.HiredCharacter);
            Assert.Contains(candidate, floor.m_characters);
            Assert.Equal("stand_idle", candidate.GetComponent<AnimModelComponent>().m_state.m_animation);
            Assert.Equal(new Vector2i(3, 4), candidate.GetComponent<WalkComponent>().m_state.m_position);
            // The walk floor and the workplace floor are both taken from the floor passed to Hire,
            // and the shift from m_shift.
            Assert.Equal((1, Shift.NIGHT, 1), (candidate.GetComponent<WalkComponent>().m_state.m_floorIndex, Employee(candidate).m_shift, Employee(candidate).m_workPlaceFloorIndex));
            Assert.Equal("ROOM_TYPE_DOCTORS_OFFICE", candidate.GetComponent<EmployeeComponent>().GetHomeRoomType().DatabaseID);
            Assert.Equal((1, 1), (PlayerStatistics.Instance.m_statistics["STAT_HIRE"], PlayerStatistics.Instance.m_statistics["STAT_HIRE_ALCOHOLIC"]));
            Assert.True(patient.GetComponent<BehaviorPatient>().m_state.m_examinationListDirty);
            Assert.Same(candidate, Entity.Find(candidate.m_id));
            Assert.DoesNotContain(candidate, Candidates());
            // Only the normal-doctor list, index 0, is refilled, and it grows to the new setting
            // of 4.
            Assert.Equal(4, pool.m_availableNormalDoctors.Count);
            // Lists 1 to 18 must equal their snapshots exactly, so the hire touches no other role.
            Assert.All(Enumerable.Range(1, Roles.Length - 1), i => Assert.Equal(before[i], Lists(pool)[i]));
        }

        [Fact]
        public void HireDressesByRoleAndWorkplaceAndSkipsLunchAfterTheCutOff()
        {
            TestWorld.Start();
            HiringManager.Instance.GenerateAllAvailableCharacters();
            // Emergency's dress codes for on-call doctors and nurses are set to known colours.
            // Both hires below go to an on-call room, and each must wear its category's colour.
            Dictionary<DressCodeCategories, DressCodeColor> dressCodes = Department("DPT_EMERGENCY").m_departmentPersistentData.m_dressCodes;
            dressCodes[DressCodeCategories.DRESS_CODE_DOCTORS_ON_CALL] = new DressCodeColor(0.1f, 0.2f, 0.3f);
            dressCodes[DressCodeCategories.DRESS_CODE_NURSES] = new DressCodeColor(0.4f, 0.5f, 0.6f);
            Floor floor = Hospital.Instance.GetGroundFloor();

            // Lunch ends at 13 in the shipped data: 13.4 is before the cut-off, 13.6 after it.
            Entity doctor = Hire(Pool("DPT_EMERGENCY").m_availableNormalDoctors[0], "ROOM_TYPE_ON_CALL_ROOM", 13.6f, floor);
            Entity nurse = Hire(Pool("DPT_EMERGENCY").m_availableNormalNurses[0], "ROOM_TYPE_ON_CALL_ROOM", 13.4f, floor);

            // A hire after the lunch cut-off starts with lunch marked done, and a hire before it
            // starts without.
            Assert.True(doctor.GetComponent<BehaviorDoctor>().m_state.m_hadLunch);
            Assert.False(nurse.GetComponent<BehaviorNurse>().m_state.m_hadLunch);
            foreach ((Entity hired, Vector3 colour) in new[] { (doctor, new Vector3(0.1f, 0.2f, 0.3f)), (nurse, new Vector3(0.4f, 0.5f, 0.6f)) })
            {
                AnimModelState model = hired.GetComponent<AnimModelComponent>().m_state;
                // Both the default clothes and the current clothes take the dress code colour on
                // coat and pants.
                Assert.All(new[] { model.m_defaultClothes, model.m_clothes }, clothes => Assert.Equal((colour, colour), (clothes.m_colorClothesCoat, clothes.m_colorClothesPants)));
            }
        }

        [Fact]
        public void SaveAndLoadRestoreEveryRoleList()
        {
            TestWorld.Start();
            HiringManager.Instance.GenerateAllAvailableCharacters();
            string[] departments = PoolIDs().ToArray();
            Dictionary<string, string[][]> saved = departments.ToDictionary(id => id, Describe);
            // Every role list has a candidate in at least one department, so the round trip
            // exercises all nineteen lists.
            Assert.All(Enumerable.Range(0, Roles.Length), i => Assert.Contains(departments, id => saved[id][i].Length > 0));

            EntityListSave save = HiringManager.Instance.CreateEntityListSave();
            // Reset between saving and loading means everything checked afterwards comes from the
            // save alone.
            HiringManager.Instance.Reset();
            HiringManager.Instance.Load(save, Hospital.Instance.GetGroundFloor());

            Assert.All(departments, id => Assert.Equal(saved[id], Describe(id)));
            // Loaded candidates get portrait slots again, and their allowed-role flags are all
            // bits set.
            Assert.All(Candidates(), e => Assert.True(PortraitManager.Instance.GetSlot(e) != null && Employee(e).m_allowedRolesFlags == uint.MaxValue));

            // Loading a null save still creates a pool for every department, all of them empty.
            HiringManager.Instance.Load(null, Hospital.Instance.GetGroundFloor());
            Assert.Equal(departments, PoolIDs());
            Assert.Empty(Candidates());
        }

        [Fact]
        public void LoadSkipsAMissingDepartmentAndDropsAMissingSpecialization()
        {
            TestWorld.Start();
            HiringManager.Instance.GenerateAllAvailableCharacters();
            Dictionary<string, string[][]> saved = new[] { "DPT_EMERGENCY", "DPT_ICU", "DPT_PHARMACY" }.ToDictionary(id => id, Describe);
            EntityListSave save = HiringManager.Instance.CreateEntityListSave();
            // Traumatology and the cardiology skill are removed from the database loaded between
            // saving and loading.
            Database.Instance.Load(TestWorld.WriteDatabase(document => document.Root.Elements()
                .Where(e => (string)e.Attribute("ID") == "DPT_TRAUMATOLOGY" || (string)e.Attribute("ID") == "SKILL_LAB_SPECIALIST_SPEC_CARDIOLOGY").Remove()));

            HiringManager.Instance.Load(save, Hospital.Instance.GetGroundFloor());

            // The pool of the removed department is skipped, and the remaining pools keep their
            // order.
            Assert.Equal(saved.Keys, PoolIDs());
            Assert.All(saved.Keys, id =>
            {
                // A dropped specialization makes Describe end in "" where the skill ID was, and
                // every other detail stays the same.
                Assert.Equal(saved[id].Select(list => list.Select(d => d.Replace("SKILL_LAB_SPECIALIST_SPEC_CARDIOLOGY", ""))), Describe(id));
                Assert.All(Pool(id).m_availableCardiologists, e => Assert.Null(Employee(e).m_skillSet.m_specialization1));
            });
        }
    }
}
