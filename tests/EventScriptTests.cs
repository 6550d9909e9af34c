/*
 * Drives the crash and natural disaster event scripts through activation and updates on TestWorld
 * data. StartEvent sets the event entry and variation before Activate. Patients reads the spawned
 * patients back through the script's character pointers. Treat marks a patient cured, and
 * AssertFinished holds the end state every judged event must reach. Each test first shapes the
 * world (departments, streak counters, tutorial flags, clock), then checks patients, objectives,
 * notifications, money and streaks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GLib;
using Xunit;

namespace Lopital.Tests
{
    public class EventScriptTests
    {
        private static T StartEvent<T>(string eventID) where T : GlobalScript, new()
        {
            T script = new T();
            script.m_stateData.m_event = Database.Instance.GetEntry<GameDBEvent>(eventID);
            // The variation is pinned to 0, so every test activates the same variation of the
            // event.
            script.m_stateData.m_variationIndex = 0;
            script.Activate();
            return script;
        }

        private static List<BehaviorPatient> Patients(GlobalScript script)
        {
            return script.m_stateData.m_characters.ConvertAll(pointer => pointer.GetEntity().GetComponent<BehaviorPatient>());
        }

        private static void Treat(BehaviorPatient patient)
        {
            // Copying the condition into the treated condition is what the cure objectives count
            // as complete, as the disaster test shows.
            patient.m_state.m_treatedCondition = patient.m_state.m_medicalCondition;
        }

        private static void RemoveDepartment(string departmentID)
        {
            Hospital.Instance.m_departments.RemoveAll(department => department.GetDepartmentType().DatabaseID == departmentID);
        }

        private static void AssertFinished(GlobalScript script, List<BehaviorPatient> patients)
        {
            Assert.All(patients, patient => Assert.Equal(PatientEventState.EVENT_FINISHED, patient.m_state.m_eventState));
            Assert.Empty(script.m_stateData.m_objectives);
            // After any judged event the random-event cooldown must equal exactly 20.
            Assert.Equal(8f + 12f, TutorialController.Instance.m_state.m_randomEventCooldownTime);
            Assert.True(script.IsIdle());
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CrashActivationBringsImmobileTreatablePatients(bool tutorialNotification)
        {
            TestWorld.Start();
            // With traumatology removed, four concussion patients are still expected, so losing
            // one department must not stop the crash.
            RemoveDepartment("DPT_TRAUMATOLOGY");
            // The three tutorial flags are all set or all cleared together, for both cases of the
            // theory.
            TutorialController.Instance.m_state = new TutorialState { m_randomEventTrigger = tutorialNotification, m_randomEventTriggered = tutorialNotification, m_randomEventNotification = tutorialNotification };

            EventScriptCrash script = StartEvent<EventScriptCrash>("EVENT_CRASH");

            List<BehaviorPatient> patients = Patients(script);
            Assert.Equal(4, patients.Count);
            Assert.Equal(4, Hospital.Instance.GetGroundFloor().m_characters.Count);
            Assert.All(patients, patient =>
            {
                Assert.Equal(PatientMobility.IMOBILE, patient.m_state.m_mobility);
                Assert.Equal("DIAGNOSIS_CONCUSSION", patient.m_state.m_medicalCondition.XmlID);
                Assert.Equal("IN_COM_CAMPAIGN", patient.m_state.m_insuranceCompany.XmlID);
                Assert.Equal(PatientEventState.ACTIVE, patient.m_state.m_eventState);
                Assert.True(patient.m_state.m_fromLevel && patient.m_state.m_fromEvent);
            });
            // Only the first two crash patients get an occupation; the other two have none.
            Assert.Equal(new[] { "OCCUPATION_DRIVER", "OCCUPATION_DRIVER", null, null }, patients.ConvertAll(patient => patient.m_state.m_occupation));
            Assert.Equal(4, script.m_stateData.m_objectives.Count);
            Assert.All(script.m_stateData.m_objectives, objective => Assert.IsType<ObjectiveCurePatient>(objective));
            Assert.Equal(EventScriptCrash.STATE_ACTIVE, script.m_stateData.m_state);

            List<Notification> messages = NotificationManager.GetInstance().m_messages;
            // When the tutorial flags are set, activation posts no start notification and clears
            // all three flags. Otherwise exactly one start notification with its text and sound is
            // posted.
            if (tutorialNotification)
            {
                Assert.Empty(messages);
                TutorialState tutorial = TutorialController.Instance.m_state;
                Assert.False(tutorial.m_randomEventTrigger || tutorial.m_randomEventTriggered || tutorial.m_randomEventNotification);
            }
            else
            {
                Notification start = Assert.Single(messages);
                Assert.Equal("NOTIF_EVENT_START", start.m_type);
                Assert.Equal("A bus has crashed nearby. The injured are on their way.", start.m_text);
                Assert.Equal("SOUND_EVENT_CRASH", start.m_soundEvent);
            }

            // A 90-second update leaves the crash active with 4.5 in-game hours left, which is one
            // in-game hour per 60 seconds. Starting from a 6-hour limit: 90 s → 1.5 h, and 6 - 1.5
            // = 4.5.
            script.ScriptUpdate(90f);

            Assert.Equal(EventScriptCrash.STATE_ACTIVE, script.m_stateData.m_state);
            Assert.Equal(4.5f, script.GetRemainingTimeHours(), 3);
        }

        [Fact]
        public void CrashWithoutTreatableConditionStartsWithNoPatients()
        {
            TestWorld.Start();
            // With no departments at all there is no condition to give, yet activation still
            // succeeds. It spawns no patients and no objectives.
            Hospital.Instance.m_departments.Clear();

            EventScriptCrash script = StartEvent<EventScriptCrash>("EVENT_CRASH");

            Assert.Empty(Hospital.Instance.GetGroundFloor().m_characters);
            Assert.Empty(script.m_stateData.m_objectives);
            Assert.Equal(EventScriptCrash.STATE_ACTIVE, script.m_stateData.m_state);
        }

        /// <summary>
        /// A crash started two successful events into a streak, with four crashes handled before.
        /// </summary>
        private static EventScriptCrash StartCrashOnAStreak(int crashesInRow)
        {
            TestWorld.Start();
            // Both streaks start at 2, and the crash type counter is 4 in total with crashesInRow
            // of them in a row. Success and failure can then be told apart by how each counter
            // moves.
            Hospital.Instance.m_state.m_successfulEventsInARow = 2;
            InsuranceManager.Instance.m_state.m_successfulEventsInARow = 2;
            InsuranceManager.Instance.m_state.m_successfulEventsOfType.Put("EVENT_CRASH", 4);
            InsuranceManager.Instance.m_state.m_successfulEventsOfTypeInRow.Put("EVENT_CRASH", crashesInRow);
            return StartEvent<EventScriptCrash>("EVENT_CRASH");
        }

        [Fact]
        public void CrashSuccessPaysTheCappedStreakRewardAndCounts()
        {
            EventScriptCrash script = StartCrashOnAStreak(1);
            List<BehaviorPatient> patients = Patients(script);
            patients.ForEach(Treat);

            // All four patients are treated, so one second is enough to judge success. The
            // hospital and insurance streaks go from 2 to 3, crashes from 4 to 5, crashes in a row
            // from 1 to 2, and money gains the 2500 reward.
            script.ScriptUpdate(1f);

            Assert.Equal(1, Hospital.Instance.m_state.m_dailyStatistics.m_successfullEvents);
            Assert.Equal(3, Hospital.Instance.m_state.m_successfulEventsInARow);
            Assert.Equal(5, InsuranceManager.Instance.m_state.m_successfulEventsOfType["EVENT_CRASH"]);
            Assert.Equal(3, InsuranceManager.Instance.m_state.m_successfulEventsInARow);
            Assert.Equal(2, InsuranceManager.Instance.m_state.m_successfulEventsOfTypeInRow["EVENT_CRASH"]);
            Assert.Equal(2500, Hospital.Instance.m_state.m_money);
            Notification result = NotificationManager.GetInstance().m_messages[^1];
            Assert.Equal("NOTIF_EVENT_SUCCESSFUL", result.m_type);
            Assert.Equal("Event handled well: 3 in a row, reward 2500.", result.m_text);
            AssertFinished(script, patients);
        }

        [Theory]
        [InlineData("death")]
        [InlineData("sentAway")]
        [InlineData("leftUntreated")]
        [InlineData("timeout")]
        public void CrashFailureChargesThePenaltyAndResetsTheStreaks(string cause)
        {
            EventScriptCrash script = StartCrashOnAStreak(2);
            List<BehaviorPatient> patients = Patients(script);
            // Patients 1 to 3 are cured, so patient 0 alone decides the failure through the chosen
            // cause.
            patients.GetRange(1, 3).ForEach(Treat);
            PatientStateData first = patients[0].m_state;
            first.m_deathTriggered = cause == "death";
            first.m_sentAway = cause == "sentAway";
            first.m_patientState = cause == "leftUntreated" ? PatientState.Left : PatientState.Waiting;

            // For timeout, 361 seconds is just past the 6-hour limit at 60 seconds per in-game
            // hour. Any other cause needs only one second.
            script.ScriptUpdate(cause == "timeout" ? 6 * 60f + 1f : 1f);

            Assert.Equal(1, Hospital.Instance.m_state.m_dailyStatistics.m_failedEvents);
            Assert.Equal(0, Hospital.Instance.m_state.m_dailyStatistics.m_successfullEvents);
            Assert.Equal(0, Hospital.Instance.m_state.m_successfulEventsInARow);
            Assert.Equal(0, InsuranceManager.Instance.m_state.m_successfulEventsInARow);
            Assert.Equal(0, InsuranceManager.Instance.m_state.m_successfulEventsOfTypeInRow["EVENT_CRASH"]);
            // Failure resets every streak to 0 but keeps the crash total at 4. Money falls by the
            // 500 penalty shown in the notification text.
            Assert.Equal(4, InsuranceManager.Instance.m_state.m_successfulEventsOfType["EVENT_CRASH"]);
            Assert.Equal(-500, Hospital.Instance.m_state.m_money);
            Notification result = NotificationManager.GetInstance().m_messages[^1];
            Assert.Equal("NOTIF_EVENT_FAILED", result.m_type);
            Assert.Equal("500", result.m_text);
            AssertFinished(script, patients);
        }

        [Fact]
        public void NaturalDisasterActivationSpawnsMobileWaveThenVictims()
        {
            TestWorld.Start();
            RemoveDepartment("DPT_ICU");
            // Starting at 23.995 h makes the first wave's visit times wrap past midnight.
            DayTime.Instance.m_state.m_dayTimeHours = 23.995f;

            EventScriptNaturalDisaster script = StartEvent<EventScriptNaturalDisaster>("EVENT_NATURAL_DISASTER");

            List<BehaviorPatient> patients = Patients(script);
            Assert.Equal(8, patients.Count);
            Assert.Equal(8, Hospital.Instance.GetGroundFloor().m_characters.Count);
            // The first five patients are the mobile wave and the last three are the immobile
            // victims.
            List<BehaviorPatient> mobile = patients.GetRange(0, 5);
            List<BehaviorPatient> victims = patients.GetRange(5, 3);
            Assert.All(mobile, patient => Assert.Equal(PatientMobility.MOBILE, patient.m_state.m_mobility));
            Assert.All(victims, patient => Assert.Equal(PatientMobility.IMOBILE, patient.m_state.m_mobility));
            Assert.All(victims, patient => Assert.Equal("DIAGNOSIS_FRACTURE", patient.m_state.m_medicalCondition.XmlID));
            Assert.All(patients, patient => Assert.Equal(PatientEventState.ACTIVE, patient.m_state.m_eventState));
            Assert.Equal(new[] { "OCCUPATION_RESIDENT", "OCCUPATION_RESIDENT", null, null, null, "OCCUPATION_RESCUER", null, null },
                patients.ConvertAll(patient => patient.m_state.m_occupation));
            for (int i = 1; i < 5; i++)
            {
                float visitTime = mobile[i].m_state.m_fVisitTime;
                // Each later wave patient visits at 23.995 + (i + step) × 0.016 - 24 hours, with
                // step 0 to 2. For example, i = 1 gives 0.011, 0.027 or 0.043.
                Assert.Contains(new[] { 0, 1, 2 }, step => Math.Abs(23.995f + (i + step) * 0.016f - 24f - visitTime) < 1e-4f);
            }

            List<Objective> objectives = script.m_stateData.m_objectives;
            Assert.Equal(4, objectives.Count);
            // Objective 0 covers the five mobile patients as a group, and objectives 1 to 3 cover
            // one victim each.
            Assert.IsType<ObjectiveCurePatients>(objectives[0]);
            Assert.All(objectives.GetRange(1, 3), objective => Assert.IsType<ObjectiveCurePatient>(objective));
            mobile.GetRange(0, 4).ForEach(Treat);
            // Four of the five wave patients cured is not enough for the group objective. Curing
            // the fifth, plus the first victim, turns the objectives into true, true, false,
            // false.
            Assert.False(objectives[0].IsComplete());
            Treat(mobile[4]);
            Treat(victims[0]);
            Assert.Equal(new[] { true, true, false, false }, objectives.ConvertAll(objective => objective.IsComplete()));
            Assert.Equal(EventScriptNaturalDisaster.STATE_ACTIVE, script.m_stateData.m_state);
        }

        [Fact]
        public void NaturalDisasterWithoutTreatableConditionLogsAndStaysEmpty()
        {
            TestWorld.Start();
            Hospital.Instance.m_departments.Clear();
            // Console output is captured, and the finally block restores it even if activation
            // throws.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            EventScriptNaturalDisaster script;
            try
            {
                script = StartEvent<EventScriptNaturalDisaster>("EVENT_NATURAL_DISASTER");
            }
            finally
            {
                Console.SetOut(console);
            }

            // The logged error text is compared exactly, including the description ID appended
            // after the exclamation mark.
            Assert.Contains("Error: EventScriptNatural disaster has a wrong setup, no available diagnose!EVENT_EARTHQUAKE_DESCRIPTION", output.ToString());
            Assert.Empty(Hospital.Instance.GetGroundFloor().m_characters);
            Assert.Empty(script.m_stateData.m_characters);
            Assert.Empty(script.m_stateData.m_objectives);
            // Even an empty disaster is left in the active state.
            Assert.Equal(EventScriptNaturalDisaster.STATE_ACTIVE, script.m_stateData.m_state);
        }
    }
}
