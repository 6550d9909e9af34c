using System.Numerics;
using GLib;

namespace Lopital
{
    /// <summary>
    /// A staff member's employment: hiring data, level, roles, shift and workplace.
    /// </summary>
    public class EmployeeComponent : EntityComponent
    {
        public EmployeeState m_state = new EmployeeState();

        /// <summary>
        /// The number of role flags set, as cached by CacheRoleCount.
        /// </summary>
        public int m_roleCount;

        public void CacheRoleCount()
        {
            m_roleCount = BitOperations.PopCount(m_state.m_allowedRolesFlags);
        }

        /// <summary>
        /// Allows every role again.
        /// </summary>
        public void ResetRoles()
        {
            m_state.m_allowedRolesFlags = uint.MaxValue;
        }

        /// <summary>
        /// Finds the home room of the assigned workplace: the room type it stands in, or none
        /// without a workplace.
        /// </summary>
        public void FindWorkplace()
        {
            TileObject workPlace = m_state.m_workPlace == null ? null : m_state.m_workPlace.GetEntity();
            m_state.m_homeRoomType = workPlace == null ? null : workPlace.m_roomType;
        }

        /// <summary>
        /// The home room type found by FindWorkplace, or null.
        /// </summary>
        public GameDBRoomType GetHomeRoomType()
        {
            return m_state.m_homeRoomType;
        }
    }

    public class EmployeeState
    {
        public GameDBPointer<GameDBDepartment> m_hiredForDepartment;
        public int m_level;
        public int m_hiredLevel;
        public float m_hiredSalaryRandomization;
        public LopitalTypes m_employeeType;
        public uint m_allowedRolesFlags;
        public Shift m_shift;
        public int m_workPlaceFloorIndex;
        public EntityIDPointer<TileObject> m_workPlace;
        public GameDBPointer<GameDBRoomType> m_homeRoomType;
        public SkillSet m_skillSet = new SkillSet();
    }

    public class SkillSet
    {
        public Skill m_specialization1;
        public Skill m_specialization2;
    }

    public class Skill
    {
        public GameDBPointer<GameDBSkill> m_gameDBSkill;
    }

    /// <summary>
    /// Daily routine of a staff member.
    /// </summary>
    public class BehaviorEmployeeState
    {
        public bool m_hadLunch;
    }

    public class BehaviorDoctor : EntityComponent
    {
        public BehaviorEmployeeState m_state = new BehaviorEmployeeState();
    }

    public class BehaviorNurse : EntityComponent
    {
        public BehaviorEmployeeState m_state = new BehaviorEmployeeState();
    }

    public class BehaviorLabSpecialist : EntityComponent
    {
        public BehaviorEmployeeState m_state = new BehaviorEmployeeState();
    }

    public class BehaviorJanitor : EntityComponent
    {
        public BehaviorEmployeeState m_state = new BehaviorEmployeeState();
    }
}
