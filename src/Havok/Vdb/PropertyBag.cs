using System.Collections.Generic;
using System.ComponentModel;

namespace Havok.Vdb
{
    /// <summary>
    /// A named value that can be written; writing a different value raises PropertyChanged for
    /// "Value".
    /// </summary>
    public class WritableProperty : IWritableProperty
    {
        readonly string m_name;
        object m_value;

        internal WritableProperty(string name, object value)
        {
            m_name = name;
            m_value = value;
        }

        public string Name { get => m_name; }

        public object Value
        {
            get => m_value;
            set
            {
                if (Equals(m_value, value))
                {
                    return;
                }

                m_value = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Writable properties by name, in the order they were added. A change of one raises the bag's
    /// PropertyChanged with the property's name.
    /// </summary>
    internal sealed class PropertyBag
    {
        readonly List<WritableProperty> m_properties = new List<WritableProperty>();

        internal event PropertyChangedEventHandler PropertyChanged;

        internal void Add(string name, object value)
        {
            var property = new WritableProperty(name, value);
            property.PropertyChanged += (sender, e) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            m_properties.Add(property);
        }

        internal IReadOnlyCollection<WritableProperty> GetInterface()
        {
            return m_properties.AsReadOnly();
        }

        internal object GetPropertyValue(string name)
        {
            return Find(name).Value;
        }

        internal void SetPropertyValue(string name, object value)
        {
            Find(name).Value = value;
        }

        WritableProperty Find(string name)
        {
            return m_properties.Find(p => p.Name == name);
        }
    }
}
