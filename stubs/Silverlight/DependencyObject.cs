/*
 * Stand-in for Silverlight's dependency property system: values kept per object, defaults and
 * change callbacks from PropertyMetadata, attached properties registered the same way.
 */
using System;
using System.Collections.Generic;

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class DependencyPropertyChangedEventArgs : EventArgs
    {
        public DependencyProperty Property { get; internal set; }
        public object OldValue { get; internal set; }
        public object NewValue { get; internal set; }
    }

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) : this(defaultValue, null)
        {
        }

        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback) : this(null, propertyChangedCallback)
        {
        }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            PropertyChangedCallback = propertyChangedCallback;
        }

        internal object DefaultValue { get; }
        internal PropertyChangedCallback PropertyChangedCallback { get; }
    }

    public class DependencyProperty
    {
        internal string Name { get; private set; }
        internal Type PropertyType { get; private set; }
        internal PropertyMetadata Metadata { get; private set; }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            // With no metadata the default is null even for a value type, where Silverlight uses
            // the type's default. Unboxing an unset double from such a property throws here.
            return new DependencyProperty { Name = name, PropertyType = propertyType, Metadata = typeMetadata ?? new PropertyMetadata(null) };
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return Register(name, propertyType, ownerType, defaultMetadata);
        }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> m_values = new Dictionary<DependencyProperty, object>();

        public object GetValue(DependencyProperty dp)
        {
            object value;
            return m_values.TryGetValue(dp, out value) ? value : dp.Metadata.DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            object oldValue = GetValue(dp);
            // The value is stored without being checked against PropertyType, which Silverlight
            // rejects with an exception.
            m_values[dp] = value;
            if (dp.Metadata.PropertyChangedCallback != null && !Equals(oldValue, value))
            {
                dp.Metadata.PropertyChangedCallback(this, new DependencyPropertyChangedEventArgs { Property = dp, OldValue = oldValue, NewValue = value });
            }
        }
    }
}
