using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace GLib
{
    /// <summary>
    /// A copy of an entity's component states; it does not hold the entity, so it outlives it.
    /// </summary>
    public class EntitySave
    {
        public List<ComponentSave> m_components = new List<ComponentSave>();

        public EntitySave()
        {
        }

        public EntitySave(Entity entity)
        {
            foreach (EntityComponent component in entity.m_components)
            {
                StringWriter writer = new StringWriter();
                new XmlSerializer(component.GetType()).Serialize(writer, component);
                m_components.Add(new ComponentSave { m_type = component.GetType().AssemblyQualifiedName, m_state = writer.ToString() });
            }
        }
    }

    /// <summary>
    /// One component's type and its serialized state.
    /// </summary>
    public class ComponentSave
    {
        public string m_type;
        public string m_state;

        /// <summary>
        /// Builds a new component of the saved type with the saved state.
        /// </summary>
        public EntityComponent Load()
        {
            return (EntityComponent)new XmlSerializer(Type.GetType(m_type)).Deserialize(new StringReader(m_state));
        }
    }

    public class EntityListSave
    {
        public List<EntitySave> m_entities = new List<EntitySave>();
    }
}
