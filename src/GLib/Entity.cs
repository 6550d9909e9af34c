using System.Collections.Generic;
using System.Linq;

namespace GLib
{
    /// <summary>
    /// A game object made of components, found by its unique id while it lives.
    /// </summary>
    public class Entity
    {
        private static readonly Dictionary<long, Entity> sm_liveEntities = new Dictionary<long, Entity>();
        private static long sm_nextID = 1;

        public readonly long m_id;
        public readonly List<EntityComponent> m_components = new List<EntityComponent>();

        public Entity()
        {
            m_id = sm_nextID++;
            sm_liveEntities[m_id] = this;
        }

        /// <summary>
        /// Returns the live entity with that id, or null once it is destroyed.
        /// </summary>
        public static Entity Find(long id)
        {
            Entity entity;
            return sm_liveEntities.TryGetValue(id, out entity) ? entity : null;
        }

        public T AddComponent<T>(T component) where T : EntityComponent
        {
            m_components.Add(component);
            return component;
        }

        /// <summary>
        /// Returns the first component of that type, or null when the entity has none.
        /// </summary>
        public T GetComponent<T>() where T : EntityComponent
        {
            return m_components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Removes the entity from the game: it is no longer found by its id.
        /// </summary>
        public void Destroy()
        {
            sm_liveEntities.Remove(m_id);
        }
    }

    /// <summary>
    /// Base of every component; a component's public fields are its saved state.
    /// </summary>
    public abstract class EntityComponent
    {
    }

    /// <summary>
    /// A reference to an entity by id; it gives null once the entity is destroyed.
    /// </summary>
    public class EntityIDPointer<T> where T : Entity
    {
        public long m_entityID;

        public EntityIDPointer()
        {
        }

        public EntityIDPointer(T entity)
        {
            m_entityID = entity.m_id;
        }

        public T GetEntity()
        {
            return Entity.Find(m_entityID) as T;
        }

        public static implicit operator EntityIDPointer<T>(T entity)
        {
            return entity == null ? null : new EntityIDPointer<T>(entity);
        }
    }
}
