using System.Collections.Generic;
using GLib;

namespace Lopital
{
    /// <summary>
    /// Insurance companies' view of the hospital's events.
    /// </summary>
    public class InsuranceManager
    {
        private static readonly InsuranceManager sm_instance = new InsuranceManager();

        public static InsuranceManager Instance
        {
            get
            {
                return sm_instance;
            }
        }

        public InsuranceState m_state = new InsuranceState();

        /// <summary>
        /// Stand-in: insurance contracts, their requirements and objectives are not in this code.
        /// </summary>
        public void UpdateInsuranceCompanyRequirementsAndObjectives(InsuranceCheckMode mode)
        {
        }
    }

    public class InsuranceState
    {
        public FakeMap<string, int> m_successfulEventsOfType = new FakeMap<string, int>();
        public FakeMap<string, int> m_successfulEventsOfTypeInRow = new FakeMap<string, int>();
        public int m_successfulEventsInARow;
    }

    /// <summary>
    /// Keeps a portrait slot for each character shown in the hiring lists; nothing is rendered.
    /// </summary>
    public class PortraitManager
    {
        private static readonly PortraitManager sm_instance = new PortraitManager();
        private readonly Dictionary<long, PortraitSlot> m_slots = new Dictionary<long, PortraitSlot>();

        public static PortraitManager Instance
        {
            get
            {
                return sm_instance;
            }
        }

        public void CreatePortraitSlot(Entity entity)
        {
            m_slots[entity.m_id] = new PortraitSlot { m_entity = entity };
        }

        /// <summary>
        /// The character's slot, or null when it has none.
        /// </summary>
        public PortraitSlot GetSlot(Entity entity)
        {
            PortraitSlot slot;
            return m_slots.TryGetValue(entity.m_id, out slot) ? slot : null;
        }

        /// <summary>
        /// Frees the character's slot.
        /// </summary>
        public void DestroyPortraitGeometry(Entity entity)
        {
            m_slots.Remove(entity.m_id);
        }
    }

    public class PortraitSlot
    {
        public Entity m_entity;
    }

    /// <summary>
    /// Named counters of what the player did.
    /// </summary>
    public class PlayerStatistics
    {
        private static readonly PlayerStatistics sm_instance = new PlayerStatistics();

        public static PlayerStatistics Instance
        {
            get
            {
                return sm_instance;
            }
        }

        public Dictionary<string, int> m_statistics = new Dictionary<string, int>();

        public void IncrementStatistic(string statistic, int amount)
        {
            int value;
            m_statistics.TryGetValue(statistic, out value);
            m_statistics[statistic] = value + amount;
        }
    }

    public class SettingsManager
    {
        private static readonly SettingsManager sm_instance = new SettingsManager();

        public static SettingsManager Instance
        {
            get
            {
                return sm_instance;
            }
        }

        public GameSettings m_gameSettings = new GameSettings();
    }

    public class GameSettings
    {
        /// <summary>
        /// How many candidates each hiring list offers.
        /// </summary>
        public int m_numberOfCharactersForHire = 3;
    }
}
