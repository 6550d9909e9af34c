using System;
using System.Collections.Generic;
using GLib;
using UnityEngine;

namespace Lopital
{
    /// <summary>
    /// Event in which characters arrive to the hospital scared and a few immobile disaster victims are brought in.
    /// </summary>
    public class EventScriptNaturalDisaster : GlobalScript
    {
        /// <summary>
        /// State names are compared by value in UpdateStateActive and IsIdle, so any new state must
        /// keep these strings distinct.
        /// </summary>
        public const string STATE_ACTIVE = "ACTIVE";
        public const string STATE_IDLE = "IDLE";

        private const int EVENT_ICON = 889;

        /// <summary>
        /// Constructor.
        /// </summary>
        public EventScriptNaturalDisaster()
        {

        }

        /// <summary>
        /// Activates this event script.
        /// </summary>
        public override void Activate()
        {
            // When the tutorial has flagged this event as its own, the start notification is
            // skipped and the tutorial flags are cleared instead.
            if (!TutorialController.Instance.m_state.m_randomEventNotification)
            {
                NotificationManager.GetInstance().AddMessage(null, "NOTIF_EVENT_START", StringTable.GetInstance().GetLocalizedText(m_stateData.m_event.Entry.m_variations[m_stateData.m_variationIndex].DescriptionLocID, new string[0]),
                 string.Empty, string.Empty, EVENT_ICON, 0, 0, 0, null, m_stateData.m_event.Entry.SoundEventRef.XmlID);
            }
            else
            {
                TutorialController.Instance.m_state.m_randomEventTrigger = false;
                TutorialController.Instance.m_state.m_randomEventTriggered = false;
                TutorialController.Instance.m_state.m_randomEventNotification = false;
            }

            // Get ground floor and potential patient diagnoses
            Floor floor = Hospital.Instance.GetGroundFloor();

            // The variation's ordinary conditions are copied so the sort works on this copy.
            List<GameDBMedicalCondition> diagnoses = new List<GameDBMedicalCondition>();
            foreach (GameDBMedicalCondition condition in m_stateData.m_event.Entry.m_variations[m_stateData.m_variationIndex].MedicalConditions)
            {
                diagnoses.Add(condition);
            }

            List<GameDBMedicalCondition> sortedDiagnoses = TutorialController.Instance.SortAvailableMedicalConditions(diagnoses);
            float occupationPatientCount = CheckOccupationPercentage();

            // Spawn patients
            if (sortedDiagnoses.Count > 0)
            {
                // This wave spawns only when at least one condition is available, which keeps the
                // random index below valid.
                for (int i = 0; i < m_stateData.m_event.Entry.m_variations[m_stateData.m_variationIndex].PatientCount; i++)
                {
                    Vector2i position = MapScriptInterface.Instance.GetRandomSpawnPosition();
                    // These patients are mobile and walk in; the disaster wave below is immobile.
                    Entity patient = LopitalEntityFactory.CreateCharacterPatient(floor, position, sortedDiagnoses[UnityEngine.Random.Range(0, sortedDiagnoses.Count)], PatientMobility.MOBILE, Database.Instance.GetEntry<GameDBInsuranceCompany>("IN_COM_CAMPAIGN"), -1, CheckPlayerOccupation(i, occupationPatientCount));
                    // Arrivals are staggered by index plus a random 0 to 2 steps of 0.016 hours.
                    // For example, i = 3 with a random 2 gives 5 * 0.016 = 0.08 hours after now.
                    patient.GetComponent<BehaviorPatient>().m_state.m_fVisitTime = DayTime.Instance.GetDayTimeHours() + (i + UnityEngine.Random.Range(0, 3)) * 0.016f;

                    // Keeps the visit time within one day. For example, 23.99 + 0.08 = 24.07
                    // becomes 0.07.
                    if (patient.GetComponent<BehaviorPatient>().m_state.m_fVisitTime >= 24)
                    {
                        patient.GetComponent<BehaviorPatient>().m_state.m_fVisitTime -= 24;
                    }

                    // These flags are set before AddCharacter, so the patient joins the floor
                    // already marked as an event patient.
                    patient.GetComponent<BehaviorPatient>().m_state.m_eventState = PatientEventState.ACTIVE;
                    patient.GetComponent<BehaviorPatient>().m_state.m_fromLevel = true;
                    patient.GetComponent<BehaviorPatient>().m_state.m_fromEvent = true;
                    floor.AddCharacter(patient);

                    // Track characters and event objectives
                    m_stateData.m_characters.Add(patient);
                }

                // A single objective covers the whole mobile wave. It is added after the loop, so
                // the character list already holds every mobile patient.
                m_stateData.m_objectives.Add(new ObjectiveCurePatients(m_stateData.m_characters));
            }

            // Disaster
            // Do a separate spawn for the disaster

            // Get potential disaster patient diagnoses
            List<GameDBMedicalCondition> disasterDiagnoses = new List<GameDBMedicalCondition>();
            // Disaster victims draw from their own condition list, separate from the mobile wave.
            foreach (GameDBMedicalCondition condition in m_stateData.m_event.Entry.m_variations[m_stateData.m_variationIndex].MedicalConditionsDisaster)
            {
                disasterDiagnoses.Add(condition);
            }

            // This list is sorted separately, so an empty result skips only the disaster wave.
            List<GameDBMedicalCondition> disasterSortedDiagnoses = TutorialController.Instance.SortAvailableMedicalConditions(disasterDiagnoses);
            // This is a count of disaster patients that get the disaster occupation.
            float disasterOccupationPatientCount = CheckDisasterOccupationPercentage();

            // Without this guard the random index below would have no valid range.
            if (disasterSortedDiagnoses.Count > 0)
            {
                for (int i = 0; i < m_stateData.m_event.Entry.m_variations[m_stateData.m_variationIndex].PatientCountDisaster; i++)
                {
                    Vector2i position = MapScriptInterface.Instance.GetRandomSpawnPosition();
                    // Disaster victims are immobile and use their own occupation rule.
                    Entity patient = LopitalEntityFactory.CreateCharacterPatient(floor, position, disasterSortedDiagnoses[UnityEngine.Random.Range(0, disasterSortedDiagnoses.Count)], PatientMobility.IMOBILE, Database.Instance.GetEntry<GameDBInsuranceCompany>("IN_COM_CAMPAIGN"), -1, CheckDisasterPlayerOccupation(i, disasterOccupationPatientCount));
                    patient.GetComponent<BehaviorPatient>().m_state.m_eventState = PatientEventState.ACTIVE;
                    patient.GetComponent<BehaviorPatient>().m_state.m_fromLevel = true;
                    patient.GetComponent<BehaviorPatient>().m_state.m_fromEvent = true;
                    floor.AddCharacter(patient);

                    // Track characters and event objectives
                    m_stateData.m_characters.Add(patient);
                    // Each disaster victim gets its own objective, unlike the mobile wave's single
                    // shared objective.
                    m_stateData.m_objectives.Add(new ObjectiveCurePatient(patient));
                }
            }

            // When both lists are empty this only logs an error. The event still switches to
            // active, with no patients spawned.
            if (sortedDiagnoses.Count == 0 && disasterSortedDiagnoses.Count == 0)
            {
                LogError("EventScriptNatural disaster has a wrong setup, no available diagnose!" + m_stateData.m_event.Entry.m_variations[m_stateData.m_variationIndex].DescriptionLocID);
            }

            // Switch only after both waves have spawned, so the first active update sees every
            // patient and objective.
            SwitchState(STATE_ACTIVE);
        }

        /// <summary>
        /// Called every internal update.
        /// </summary>
        /// <param name="deltaTime">Delta time since last update.</param>
        public override void ScriptUpdate(float deltaTime)
        {
            // Time accumulates in every state; only the active state reads it here.
            m_stateData.m_timeInState += deltaTime;

            if (m_stateData.m_state == STATE_ACTIVE)
            {
                UpdateStateActive();
            }
        }

        /// <summary>
        /// Called to update the "active" state event logics (called from general ScriptUpdate).
        /// </summary>
        private void UpdateStateActive()
        {
            // Deactivate if we failed or time expired
            if (m_stateData.m_timeInState > DayTime.Instance.IngameTimeHoursToRealTimeSeconds(m_stateData.m_event.Entry.m_variations[m_stateData.m_variationIndex].DurationHours)
                || CheckDeadPatients() || CheckSentAwayPatients() || CheckMisdiagnosedPatients() || ObjectivesComplete())
            {
                // Success is checked first, so complete objectives win over a death, departure or
                // timeout in the same update.
                if (m_stateData.m_state == STATE_ACTIVE && ObjectivesComplete())
                {
                    // Add successful rewards
                    Hospital.Instance.m_state.m_dailyStatistics.m_successfullEvents++;
                    Hospital.Instance.m_state.m_successfulEventsInARow++;
                    int val = InsuranceManager.Instance.m_state.m_successfulEventsOfType[m_stateData.m_event.Entry.DatabaseID.ToString()];
                    InsuranceManager.Instance.m_state.m_successfulEventsOfType.Put(m_stateData.m_event.Entry.DatabaseID.ToString(), val + 1);
                    InsuranceManager.Instance.m_state.m_successfulEventsInARow++;
                    InsuranceManager.Instance.m_state.m_successfulEventsOfTypeInRow.Put(m_stateData.m_event.Entry.DatabaseID.ToString(), InsuranceManager.Instance.m_state.m_successfulEventsOfTypeInRow[m_stateData.m_event.Entry.DatabaseID.ToString()] + 1);
                    // The reward uses the streak after the increment above. For example, streak 2,
                    // multiplier 1 and base 500 give 1000 before the cap.
                    int reward = Hospital.Instance.m_state.m_successfulEventsInARow * Database.Instance.GetEntry<GameDBTweakableInt>("TWEAKABLE_EVENT_MONEY_MULTIPLIER").Value *
                    Database.Instance.GetEntry<GameDBTweakableInt>("TWEAKABLE_SUCCESSFUL_EVENT_MONEY_REWARD").Value;

                    // Any reward at or above the maximum is set to the maximum.
                    if (reward >= Database.Instance.GetEntry<GameDBTweakableInt>("TWEAKABLE_MAX_EVENT_MONEY_REWARD").Value)
                    {
                        reward = Database.Instance.GetEntry<GameDBTweakableInt>("TWEAKABLE_MAX_EVENT_MONEY_REWARD").Value;
                    }

                    Hospital.Instance.Pay(reward, PaymentCategory.EVENTS);

                    // Send notification
                    string text = StringTable.GetInstance().GetLocalizedText("EVENT_SUCCESSFUL_TEXT", new string[] { Hospital.Instance.m_state.m_successfulEventsInARow.ToString(), reward.ToString() });

                    NotificationManager.GetInstance().AddMessage(null, "NOTIF_EVENT_SUCCESSFUL", text, string.Empty, string.Empty, EVENT_ICON, 0, 0, 0, null, null);
                }
                else
                {
                    // Add failed penatly and reset counters
                    Hospital.Instance.m_state.m_dailyStatistics.m_failedEvents++;
                    // Failure resets both streaks and this type's in-row count; the per-type
                    // success total is kept.
                    Hospital.Instance.m_state.m_successfulEventsInARow = 0;
                    InsuranceManager.Instance.m_state.m_successfulEventsInARow = 0;
                    InsuranceManager.Instance.m_state.m_successfulEventsOfTypeInRow.Put(m_stateData.m_event.Entry.DatabaseID.ToString(), 0);
                    int penatly = Database.Instance.GetEntry<GameDBTweakableInt>("TWEAKABLE_FAILED_EVENT_MONEY_REWARD").Value;
                    Hospital.Instance.Spend(penatly, ExpenseCategory.EVENTS);

                    // Send notification
                    NotificationManager.GetInstance().AddMessage(null, "NOTIF_EVENT_FAILED", penatly.ToString(), string.Empty, string.Empty, EVENT_ICON, 0, 0, 0, null, null);
                }

                // Update state of all characters
                foreach (EntityIDPointer<Entity> character in m_stateData.m_characters)
                {
                    // Patients that no longer exist return null and are skipped.
                    if (character.GetEntity() != null)
                    {
                        character.GetEntity().GetComponent<BehaviorPatient>().m_state.m_eventState = PatientEventState.EVENT_FINISHED;
                    }
                }

                // Clean objectives
                m_stateData.m_objectives.Clear();

                // Apply cooldown for the next event
                TutorialController.Instance.m_state.m_randomEventCooldownTime = DayTime.Instance.GetDayTimeHours() + Database.Instance.GetEntry<GameDBTweakableInt>("TWEAKABLE_RANDOM_EVENT_PROBABILITY").Value;

                // Do this last!
                SwitchState(STATE_IDLE);
            }
        }

        /// <summary>
        /// Checks if any patients are dead.
        /// </summary>
        /// <returns>Returns if any patients are dead.</returns>
        private bool CheckDeadPatients()
        {
            foreach (EntityIDPointer<Entity> patient in m_stateData.m_characters)
            {
                // Covers both waves, because all spawned patients share one character list.
                if (patient.GetEntity() != null && patient.GetEntity().GetComponent<BehaviorPatient>().m_state.m_deathTriggered)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks if any patients are sent away.
        /// </summary>
        /// <returns>Returns if any patients are sent away.</returns>
        private bool CheckSentAwayPatients()
        {
            foreach (EntityIDPointer<Entity> patient in m_stateData.m_characters)
            {
                if (patient.GetEntity() != null && patient.GetEntity().GetComponent<BehaviorPatient>().m_state.m_sentAway)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks if any patients that were not correctly treated are leaving or have left.
        /// </summary>
        /// <returns>Returns if any misdiagnosed patients are leaving or have left.</returns>
        private bool CheckMisdiagnosedPatients()
        {
            foreach (EntityIDPointer<Entity> patient in m_stateData.m_characters)
            {
                // Only patients not correctly treated who are leaving or have left fail the event.
                if (patient.GetEntity() != null && patient.GetEntity().GetComponent<BehaviorPatient>().HasBeenCorrectlyTreated() == false)
                {
                    if (patient.GetEntity().GetComponent<BehaviorPatient>().m_state.m_patientState == PatientState.Leaving || patient.GetEntity().GetComponent<BehaviorPatient>().m_state.m_patientState == PatientState.Left)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Calculate the number of patients representing a player specific occupation.
        /// </summary>
        /// <returns>Given number, returns 100 by default.</returns>
        private float CheckOccupationPercentage()
        {
            if (m_stateData.m_event.Entry.m_variations[m_stateData.m_variationIndex].PatientOccupation != null)
            {
                // The mobile wave's count and percentage are used. For example, 7 patients at 50%
                // gives 3.5, which Math.Round rounds to even, giving 4.
                return (float)Math.Round(m_stateData.m_event.Entry.m_variations[m_stateData.m_variationIndex].PatientCount * m_stateData.m_event.Entry.m_variations[m_stateData.m_variationIndex].PatientPercentage / 100f);
            }
            else
            {
                // With no occupation, every index up to 100 passes, but the occupation returned is
                // null.
                return 100f;
            }
        }

        /// <summary>
        /// Checks if a patient is supposed to be an occupation or a normal spawn patient when creating them.
        /// </summary>
        /// <returns>Returns null or an occupation based on a percentage given by each event using this function.</returns>
        private string CheckPlayerOccupation(int index, float occupationPatientCount)
        {
            return index < occupationPatientCount ? m_stateData.m_event.Entry.m_variations[m_stateData.m_variationIndex].PatientOccupation : null;
        }

        /// <summary>
        /// Calculate the number of disaster patients representing a player specific occupation.
        /// </summary>
        /// <returns>Given number, returns 100 by default.</returns>
        private float CheckDisasterOccupationPercentage()
        {
            if (m_stateData.m_event.Entry.m_variations[m_stateData.m_variationIndex].PatientDisasterOccupation != null)
            {
                // The disaster wave's own count and percentage are used. For example, 5 victims at
                // 30% gives 1.5, which rounds to even, giving 2.
                return (float)Math.Round(m_stateData.m_event.Entry.m_variations[m_stateData.m_variationIndex].PatientCountDisaster * m_stateData.m_event.Entry.m_variations[m_stateData.m_variationIndex].PatientDisasterPercentage / 100f);
            }
            else
            {
                return 100f;
            }
        }

        /// <summary>
        /// Checks if a disaster patient is supposed to be an occupation or a normal spawn patient when creating them.
        /// </summary>
        /// <returns>Returns null or an occupation based on a percentage given by each event using this function.</returns>
        private string CheckDisasterPlayerOccupation(int index, float occupationPatientCount)
        {
            // The first disaster victims by index, up to the computed count, get the disaster
            // occupation.
            return index < occupationPatientCount ? m_stateData.m_event.Entry.m_variations[m_stateData.m_variationIndex].PatientDisasterOccupation : null;
        }

        /// <summary>
        /// Checks if this event script is idling.
        /// </summary>
        /// <returns>Returns if this event script is idling.</returns>
        public override bool IsIdle()
        {
            return m_stateData.m_state == STATE_IDLE;
        }

        /// <summary>
        /// Gets the remaining time in hours.
        /// </summary>
        /// <returns>Remaining time in hours.</returns>
        public override float GetRemainingTimeHours()
        {
            // This becomes negative once the duration has passed; nothing here clamps it.
            float remainingTime = DayTime.Instance.IngameTimeHoursToRealTimeSeconds(
               m_stateData.m_event.Entry.m_variations[m_stateData.m_variationIndex].DurationHours) - m_stateData.m_timeInState;

            return DayTime.Instance.RealTimeSecondsToIngameTimeHours(remainingTime);
        }
    }
}
