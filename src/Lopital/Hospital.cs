using System.Collections.Generic;
using GLib;
using UnityEngine;

namespace Lopital
{
    /// <summary>
    /// The player's hospital: its floors, departments, money and event statistics.
    /// </summary>
    public class Hospital
    {
        private static readonly Hospital sm_instance = new Hospital();

        public static Hospital Instance
        {
            get
            {
                return sm_instance;
            }
        }

        public List<Floor> m_floors = new List<Floor>();
        public List<Department> m_departments = new List<Department>();
        public HospitalState m_state = new HospitalState();

        public Floor GetGroundFloor()
        {
            return m_floors.Find(floor => floor.m_floorIndex == 0);
        }

        public void Pay(int amount, PaymentCategory category)
        {
            m_state.m_money += amount;
        }

        public void Spend(int amount, ExpenseCategory category)
        {
            m_state.m_money -= amount;
        }

        /// <summary>
        /// Marks every patient's examination list for rebuild.
        /// </summary>
        public void DirtyAllPatientExamintionLists()
        {
            foreach (Floor floor in m_floors)
            {
                foreach (Entity character in floor.m_characters)
                {
                    BehaviorPatient patient = character.GetComponent<BehaviorPatient>();
                    if (patient != null)
                    {
                        patient.m_state.m_examinationListDirty = true;
                    }
                }
            }
        }

        /// <summary>
        /// Stand-in: the janitor hierarchy is not in this code.
        /// </summary>
        public void UpdateJanitorBosses()
        {
        }
    }

    public class HospitalState
    {
        public int m_money;
        public DailyStatistics m_dailyStatistics = new DailyStatistics();
        public int m_successfulEventsInARow;
    }

    public class DailyStatistics
    {
        public int m_successfullEvents;
        public int m_failedEvents;
    }

    /// <summary>
    /// One floor of the hospital: a grid of tiles and the characters on it.
    /// </summary>
    public class Floor
    {
        public int m_floorIndex;
        public Vector2i m_size;
        public List<Entity> m_characters = new List<Entity>();

        public Floor(int floorIndex, Vector2i size)
        {
            m_floorIndex = floorIndex;
            m_size = size;
        }

        public void AddCharacter(Entity character)
        {
            m_characters.Add(character);
        }
    }

    /// <summary>
    /// A department the hospital runs, with its dress codes.
    /// </summary>
    public class Department
    {
        private readonly GameDBPointer<GameDBDepartment> m_departmentType;
        public DepartmentPersistentData m_departmentPersistentData = new DepartmentPersistentData();

        public Department(GameDBDepartment departmentType)
        {
            m_departmentType = departmentType;
        }

        public GameDBDepartment GetDepartmentType()
        {
            return m_departmentType.Entry;
        }

        /// <summary>
        /// Stand-in: the department's checks of its rooms and staff are not in this code.
        /// </summary>
        public void Validate()
        {
        }
    }

    public class DepartmentPersistentData
    {
        /// <summary>
        /// The clothes colour of each kind of staff, with a plain default for each.
        /// </summary>
        public Dictionary<DressCodeCategories, DressCodeColor> m_dressCodes = new Dictionary<DressCodeCategories, DressCodeColor>
        {
            { DressCodeCategories.DRESS_CODE_DOCTORS_CLINIC, new DressCodeColor(1f, 1f, 1f) },
            { DressCodeCategories.DRESS_CODE_DOCTORS_ON_CALL, new DressCodeColor(0.2f, 0.6f, 0.3f) },
            { DressCodeCategories.DRESS_CODE_NURSES, new DressCodeColor(0.3f, 0.5f, 0.9f) },
            { DressCodeCategories.DRESS_CODE_TECHNOLOGISTS, new DressCodeColor(0.6f, 0.4f, 0.8f) },
            { DressCodeCategories.DRESS_CODE_JANITORS, new DressCodeColor(0.4f, 0.4f, 0.4f) }
        };
    }

    public class DressCodeColor
    {
        public float R;
        public float G;
        public float B;

        public DressCodeColor(float r, float g, float b)
        {
            R = r;
            G = g;
            B = b;
        }
    }

    /// <summary>
    /// A piece of furniture, standing in a room of some type.
    /// </summary>
    public class TileObject : Entity
    {
        public GameDBRoomType m_roomType;

        public TileObject(GameDBRoomType roomType)
        {
            m_roomType = roomType;
        }
    }
}
