using System;
using System.Collections.Generic;
using GLib;
using UnityEngine;

namespace Lopital
{
    /// <summary>
    /// Event in which immobile injured characters arrive to the hospital after a crash.
    /// </summary>
    public class EventScriptCrash : GlobalScript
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
        public EventScriptCrash()
        {

        }

        /// <summary>
        /// Activates this event script.
        /// </summary>
        public override void Activate()
        {
            // When the tutorial has flagged this event as its own, the start notification is
            // skipped and the three tutorial flags are cleared instead, so the same trigger is not
            // consumed twice.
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

            // The variation's conditions are copied into a new list so the sort below works on
            // this copy.
            List<GameDBMedicalCondition> diagnoses = new List<GameDBMedicalCondition>();
            foreach (GameDBMedicalCondition condition in m_stateData.m_event.Entry.m_variations[m_stateData.m_variationIndex].MedicalConditions)
            {
                diagnoses.Add(condition);
            }

            List<GameDBMedicalCondition> sortedDiagnoses = TutorialController.Instance.SortAvailableMedicalConditions(diagnoses);
            float occupationPatientCount = CheckOccupationPercentage();

            // Spawn patients; none when no condition is treatable, as the random index below
            // would have no valid range.
            for (int i = 0; sortedDiagnoses.Count > 0 && i < m_stateData.m_event.Entry.m_variations[m_stateData.m_variationIndex].PatientCount; i++)
            {
                Vector2i position = MapScriptInterface.Instance.GetRandomSpawnPosition();
                // UnityEngine.Random.Range with int arguments excludes the upper bound, so the
                // index stays within 0..Count-1.
                Entity patient = LopitalEntityFactory.CreateCharacterPatient(floor, position, sortedDiagnoses[UnityEngine.Random.Range(0, sortedDiagnoses.Count)], PatientMobility.IMOBILE, Database.Instance.GetEntry<GameDBInsuranceCompany>("IN_COM_CAMPAIGN"), -1, CheckPlayerOccupation(i, occupationPatientCount));
                patient.GetComponent<BehaviorPatient>().m_state.m_eventState = PatientEventState.ACTIVE;
                patient.GetComponent<BehaviorPatient>().m_state.m_fromLevel = true;
                patient.GetComponent<BehaviorPatient>().m_state.m_fromEvent = true;
                floor.AddCharacter(patient);

                // Track characters and event objectives
                m_stateData.m_characters.Add(patient);
                // One objective per patient, so every spawned patient must be cured for
                // ObjectivesComplete to hold.
                m_stateData.m_objectives.Add(new ObjectiveCurePatient(patient));
            }

            // Switch only after spawning, so the first active update already sees every patient
            // and objective.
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
                // Success is checked first, so complete objectives win even if a patient died,
                // left or time ran out in the same update.
                if (m_stateData.m_state == STATE_ACTIVE && ObjectivesComplete())
                {
                    // Add successful rewards
                    Hospital.Instance.m_state.m_dailyStatistics.m_successfullEvents++;
                    Hospital.Instance.m_state.m_successfulEventsInARow++;
                    // Per-type counters are keyed by the event's DatabaseID as a string; the same
                    // key is used on failure.
                    int val = InsuranceManager.Instance.m_state.m_successfulEventsOfType[m_stateData.m_event.Entry.DatabaseID.ToString()];
                    InsuranceManager.Instance.m_state.m_successfulEventsOfType.Put(m_stateData.m_event.Entry.DatabaseID.ToString(), val + 1);
                    InsuranceManager.Instance.m_state.m_successfulEventsInARow++;
                    InsuranceManager.Instance.m_state.m_successfulEventsOfTypeInRow.Put(m_stateData.m_event.Entry.DatabaseID.ToString(), InsuranceManager.Instance.m_state.m_successfulEventsOfTypeInRow[m_stateData.m_event.Entry.DatabaseID.ToString()] + 1);
                    // The reward grows with the streak, which is already incremented above. With
                    // streak 3, multiplier 2 and base 100 the reward is 600 before the cap.
                    int reward = Hospital.Instance.m_state.m_successfulEventsInARow * Database.Instance.GetEntry<GameDBTweakableInt>("TWEAKABLE_EVENT_MONEY_MULTIPLIER").Value *
                    Database.Instance.GetEntry<GameDBTweakableInt>("TWEAKABLE_SUCCESSFUL_EVENT_MONEY_REWARD").Value;

                    // Any reward at or above the maximum is set to the maximum, so the payout
                    // never exceeds it.
                    if (reward >= Database.Instance.GetEntry<GameDBTweakableInt>("TWEAKABLE_MAX_EVENT_MONEY_REWARD").Value)
                    {
                        reward = Database.Instance.GetEntry<GameDBTweakableInt>("TWEAKABLE_MAX_EVENT_MONEY_REWARD").Value;
                    }

                    // Paid only on success; the failure branch spends a fixed penalty instead.
                    Hospital.Instance.Pay(reward, PaymentCategory.EVENTS);

                    // Send notification
                    string text = StringTable.GetInstance().GetLocalizedText("EVENT_SUCCESSFUL_TEXT", new string[] { Hospital.Instance.m_state.m_successfulEventsInARow.ToString(), reward.ToString() });

                    NotificationManager.GetInstance().AddMessage(null, "NOTIF_EVENT_SUCCESSFUL", text, string.Empty, string.Empty, EVENT_ICON, 0, 0, 0, null, null);
                }
                else
                {
                    // Add failed penatly and reset counters
                    Hospital.Instance.m_state.m_dailyStatistics.m_failedEvents++;
                    // Failure resets both the hospital and insurance streaks and this type's
                    // in-row count, while the per-type success total is kept.
                    Hospital.Instance.m_state.m_successfulEventsInARow = 0;
                    InsuranceManager.Instance.m_state.m_successfulEventsInARow = 0;
                    InsuranceManager.Instance.m_state.m_successfulEventsOfTypeInRow.Put(m_stateData.m_event.Entry.DatabaseID.ToString(), 0);
                    // A fixed amount, not scaled by the streak.
                    int penatly = Database.Instance.GetEntry<GameDBTweakableInt>("TWEAKABLE_FAILED_EVENT_MONEY_REWARD").Value;
                    Hospital.Instance.Spend(penatly, ExpenseCategory.EVENTS);

                    // Send notification
                    NotificationManager.GetInstance().AddMessage(null, "NOTIF_EVENT_FAILED", penatly.ToString(), string.Empty, string.Empty, EVENT_ICON, 0, 0, 0, null, null);
                }

                // Update state of all characters
                foreach (EntityIDPointer<Entity> character in m_stateData.m_characters)
                {
                    // A patient may already be gone, so its pointer can return null and is
                    // skipped.
                    if (character.GetEntity() != null)
                    {
                        // Marking patients finished lets them leave event handling, whatever the
                        // outcome.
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
            // Returns true on the first dead patient; an empty list gives false.
            foreach (EntityIDPointer<Entity> patient in m_stateData.m_characters)
            {
                // Patients that no longer exist are skipped and do not count as dead.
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
                // Patients that no longer exist are skipped and do not count as sent away.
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
                // Only patients not correctly treated count; a correctly treated patient who
                // leaves does not fail the event.
                if (patient.GetEntity() != null && patient.GetEntity().GetComponent<BehaviorPatient>().HasBeenCorrectlyTreated() == false)
                {
                    // Both Leaving and Left count, so failure is caught as soon as the patient
                    // starts to leave.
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
                // Returns how many patients get the occupation. With PatientCount 10 and
                // PatientPercentage 25 the result is 2.5, which Math.Round rounds to even, giving
                // 2.
                return (float)Math.Round(m_stateData.m_event.Entry.m_variations[m_stateData.m_variationIndex].PatientCount * m_stateData.m_event.Entry.m_variations[m_stateData.m_variationIndex].PatientPercentage / 100f);
            }
            else
            {
                // With no occupation, every index up to 100 passes, but the returned occupation is
                // null anyway.
                return 100f;
            }
        }

        /// <summary>
        /// Checks if a patient is supposed to be an occupation or a normal spawn patient when creating them.
        /// </summary>
        /// <returns>Returns null or an occupation based on a percentage given by each event using this function.</returns>
        private string CheckPlayerOccupation(int index, float occupationPatientCount)
        {
            // The first patients by spawn index, up to the computed count, get the occupation; the
            // rest get null.
            return index < occupationPatientCount ? m_stateData.m_event.Entry.m_variations[m_stateData.m_variationIndex].PatientOccupation : null;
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
