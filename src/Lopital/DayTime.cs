namespace Lopital
{
    /// <summary>
    /// The in-game clock: hours of the day, running at a fixed rate against real time.
    /// </summary>
    public class DayTime
    {
        /// <summary>
        /// Real seconds that one in-game hour lasts.
        /// </summary>
        public const float REAL_SECONDS_PER_INGAME_HOUR = 60f;

        private static readonly DayTime sm_instance = new DayTime();

        public static DayTime Instance
        {
            get
            {
                return sm_instance;
            }
        }

        public DayTimeState m_state = new DayTimeState();

        public float GetDayTimeHours()
        {
            return m_state.m_dayTimeHours;
        }

        public float IngameTimeHoursToRealTimeSeconds(float hours)
        {
            return hours * REAL_SECONDS_PER_INGAME_HOUR;
        }

        public float RealTimeSecondsToIngameTimeHours(float seconds)
        {
            return seconds / REAL_SECONDS_PER_INGAME_HOUR;
        }

        /// <summary>
        /// Advances the clock by deltaTime real seconds; each new day starts the hiring refresh.
        /// </summary>
        public void Update(float deltaTime)
        {
            m_state.m_dayTimeHours += RealTimeSecondsToIngameTimeHours(deltaTime);
            while (m_state.m_dayTimeHours >= 24f)
            {
                m_state.m_dayTimeHours -= 24f;
                m_state.m_day++;
                HiringManager.Instance.OnDayStart();
            }
        }
    }

    public class DayTimeState
    {
        public int m_day;
        public float m_dayTimeHours = 8f;
    }
}
