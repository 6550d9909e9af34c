/*
 * Keeps one department's hiring candidates in nineteen lists, one for each staff kind. AllLists
 * returns those lists in a fixed order that matches LopitalTypes, so a list's position is its role
 * index. RemoveCharacter and OnDayStart both walk that sequence. A hire only takes its candidate
 * out of the lists and keeps the entity alive. A new day destroys the head of every non-empty
 * list.
 */
using System.Collections.Generic;
using GLib;

namespace Lopital
{
    /// <summary>
    /// One department's candidates for hire, a list for each kind of staff.
    /// </summary>
    public class AvailableCharacters
    {
        public List<Entity> m_availableNormalDoctors = new List<Entity>();
        public List<Entity> m_availableDoctorsWithInterns = new List<Entity>();
        public List<Entity> m_availableSurgeons = new List<Entity>();
        public List<Entity> m_availableAnesteziologists = new List<Entity>();
        public List<Entity> m_availableAdvancedDiagnoses = new List<Entity>();
        public List<Entity> m_availableNormalNurses = new List<Entity>();
        public List<Entity> m_availableReceptionists = new List<Entity>();
        public List<Entity> m_availableSurgeryNurses = new List<Entity>();
        public List<Entity> m_availableSpecialistNurses = new List<Entity>();
        public List<Entity> m_availableTechnologists = new List<Entity>();
        public List<Entity> m_availableUSGTechnologists = new List<Entity>();
        public List<Entity> m_availableAdvancedBiochemists = new List<Entity>();
        public List<Entity> m_availableNeurologists = new List<Entity>();
        public List<Entity> m_availableCardiologists = new List<Entity>();
        public List<Entity> m_availableRadiologists = new List<Entity>();
        public List<Entity> m_availableNormalJanitors = new List<Entity>();
        public List<Entity> m_availablePharmacologists = new List<Entity>();
        public List<Entity> m_availableVendorJanitors = new List<Entity>();
        public List<Entity> m_availableManagerJanitors = new List<Entity>();

        /// <summary>
        /// Every role list, in the order of LopitalTypes.
        /// </summary>
        public IEnumerable<List<Entity>> AllLists()
        {
            // A new array is built on each call, but it holds the field lists themselves, so
            // changes made through it change the pool. A new role needs its field added here at
            // its LopitalTypes position, or the index-based checks and the loops below miss it.
            return new List<Entity>[]
            {
                m_availableNormalDoctors, m_availableDoctorsWithInterns, m_availableSurgeons, m_availableAnesteziologists,
                m_availableAdvancedDiagnoses, m_availableNormalNurses, m_availableReceptionists, m_availableSurgeryNurses,
                m_availableSpecialistNurses, m_availableTechnologists, m_availableUSGTechnologists, m_availableAdvancedBiochemists,
                m_availableNeurologists, m_availableCardiologists, m_availableRadiologists, m_availableNormalJanitors,
                m_availablePharmacologists, m_availableVendorJanitors, m_availableManagerJanitors
            };
        }

        /// <summary>
        /// Takes a hired candidate out of whichever list holds it; the entity lives on.
        /// </summary>
        public void RemoveCharacter(Entity entity)
        {
            foreach (List<Entity> list in AllLists())
            {
                // Remove drops only the first match and leaves a list unchanged when the entity is
                // absent. So every list can be tried, and an entity held by no list is harmless.
                list.Remove(entity);
            }
        }

        /// <summary>
        /// The first, longest-waiting candidate of every list leaves: destroyed with its portrait.
        /// </summary>
        public void OnDayStart()
        {
            foreach (List<Entity> list in AllLists())
            {
                // Empty lists are skipped, so a day start on an empty pool does nothing.
                if (list.Count > 0)
                {
                    Entity leaving = list[0];
                    list.RemoveAt(0);
                    // The portrait geometry is released while the entity still exists, and then
                    // the entity is destroyed. Afterwards neither a portrait slot nor an entity
                    // lookup finds it.
                    PortraitManager.Instance.DestroyPortraitGeometry(leaving);
                    leaving.Destroy();
                }
            }
        }
    }
}
