/*
 * Stand-in for Silverlight's run-time XAML parser (Application.LoadComponent): builds the elements,
 * sets properties converted from text, attached properties, events bound to the root component's
 * methods, property elements, content properties, resources and the namescope. An attribute whose
 * property the stand-in doesn't model (layout, colours, fonts) is presentation only and skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace System.Windows
{
    internal class XamlLoader
    {
        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] PresentationNamespaces =
        {
            "System.Windows", "System.Windows.Controls", "System.Windows.Shapes", "System.Windows.Media",
            "System.Windows.Media.Animation", "System.Windows.Media.Imaging"
        };

        private readonly object m_root;
        private readonly Dictionary<string, object> m_nameScope = new Dictionary<string, object>();
        private readonly List<object> m_stack = new List<object>();
        private readonly HashSet<XNamespace> m_ignorable = new HashSet<XNamespace>();

        private XamlLoader(object root)
        {
            m_root = root;
        }

        public static void Load(object component, Stream stream)
        {
            XElement element = XDocument.Load(stream).Root;
            var loader = new XamlLoader(component);
            XNamespace mc = "http://schemas.openxmlformats.org/markup-compatibility/2006";
            foreach (string prefix in ((string)element.Attribute(mc + "Ignorable") ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                loader.m_ignorable.Add(element.GetNamespaceOfPrefix(prefix));
            }
            loader.m_ignorable.Add(mc);
            if (component is FrameworkElement)
            {
                ((FrameworkElement)component).NameScope = loader.m_nameScope;
            }
            loader.Fill(component, element);
        }

        private object Create(XElement element)
        {
            object obj = Activator.CreateInstance(ResolveType(element.Name.Namespace, element.Name.LocalName));
            Fill(obj, element);
            return obj;
        }

        private void Fill(object obj, XElement element)
        {
            m_stack.Add(obj);
            foreach (XAttribute attribute in element.Attributes())
            {
                XName name = attribute.Name;
                if (attribute.IsNamespaceDeclaration || m_ignorable.Contains(name.Namespace))
                {
                    continue;
                }
                if (name == X + "Name" || name == "Name")
                {
                    // A repeated name replaces the earlier entry in the namescope, whereas
                    // Silverlight's parser rejects duplicate names.
                    m_nameScope[attribute.Value] = obj;
                    obj.GetType().GetProperty("Name")?.SetValue(obj, attribute.Value);
                }
                else if (name.Namespace == X)
                {
                    continue;
                }
                else if (name.LocalName.Contains('.'))
                {
                    string[] parts = name.LocalName.Split('.');
                    SetAttached((DependencyObject)obj, ResolveType(name.Namespace, parts[0]), parts[1], attribute.Value, element);
                }
                else
                {
                    SetMember(obj, name.LocalName, attribute.Value, element);
                }
            }
            var content = new List<object>();
            foreach (XElement child in element.Elements().Where(c => !m_ignorable.Contains(c.Name.Namespace)))
            {
                if (!child.Name.LocalName.Contains('.'))
                {
                    content.Add(Create(child));
                    continue;
                }
                string[] parts = child.Name.LocalName.Split('.');
                Type owner = ResolveType(child.Name.Namespace, parts[0]);
                if (owner.IsInstanceOfType(obj))
                {
                    SetProperty(obj, obj.GetType().GetProperty(parts[1]), child.Elements());
                }
                else
                {
                    var list = (IList)owner.GetMethod("Get" + parts[1]).Invoke(null, new[] { obj });
                    foreach (XElement item in child.Elements())
                    {
                        list.Add(Create(item));
                    }
                }
            }
            if (content.Count > 0)
            {
                var contentProperty = obj.GetType().GetCustomAttribute<ContentPropertyAttribute>(true);
                PropertyInfo property = obj.GetType().GetProperty(contentProperty.Name);
                AddOrSet(obj, property, content);
            }
            m_stack.RemoveAt(m_stack.Count - 1);
        }

        private void SetProperty(object obj, PropertyInfo property, IEnumerable<XElement> children)
        {
            var dictionary = property.GetValue(obj) as IDictionary;
            if (dictionary == null)
            {
                AddOrSet(obj, property, children.Select(Create).ToList());
                return;
            }
            foreach (XElement child in children)
            {
                string key = (string)child.Attribute(X + "Key") ?? (string)child.Attribute(X + "Name") ?? (string)child.Attribute("Name");
                dictionary[key] = Create(child);
            }
        }

        private static void AddOrSet(object obj, PropertyInfo property, List<object> values)
        {
            var list = property.GetValue(obj) as IList;
            if (list != null && !(property.PropertyType == typeof(object)))
            {
                values.ForEach(v => list.Add(v));
            }
            else
            {
                property.SetValue(obj, values.Single());
            }
        }

        private void SetMember(object obj, string name, string text, XElement element)
        {
            EventInfo eventInfo = obj.GetType().GetEvent(name);
            if (eventInfo != null)
            {
                MethodInfo handler = m_root.GetType().GetMethod(text, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (handler == null)
                {
                    throw new MissingMethodException(m_root.GetType().FullName, text);
                }
                eventInfo.AddEventHandler(obj, Delegate.CreateDelegate(eventInfo.EventHandlerType, m_root, handler));
                return;
            }
            PropertyInfo property = obj.GetType().GetProperty(name);
            // An attribute with no writable property of that name is dropped without a message;
            // Silverlight's parser throws instead.
            if (property != null && property.CanWrite)
            {
                property.SetValue(obj, Convert(text, property.PropertyType, element));
            }
        }

        private void SetAttached(DependencyObject obj, Type owner, string name, string text, XElement element)
        {
            var property = owner.GetField(name + "Property", BindingFlags.Static | BindingFlags.Public)?.GetValue(null) as DependencyProperty;
            if (property != null)
            {
                obj.SetValue(property, Convert(text, property.PropertyType, element));
                return;
            }
            MethodInfo setter = owner.GetMethod("Set" + name, BindingFlags.Static | BindingFlags.Public);
            if (setter != null)
            {
                setter.Invoke(null, new[] { obj, Convert(text, setter.GetParameters()[1].ParameterType, element) });
            }
        }

        private object Convert(string text, Type type, XElement element)
        {
            // Only {x:Null} and {StaticResource key} are understood here. Any other markup
            // extension, such as {Binding}, reaches the property as plain text or goes to a Parse
            // method, unlike Silverlight, which evaluates it.
            if (text == "{x:Null}")
            {
                return null;
            }
            if (text.StartsWith("{StaticResource "))
            {
                return FindResource(text.Substring(16).TrimEnd('}').Trim());
            }
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string) || type == typeof(object))
            {
                return text;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            if (type == typeof(Uri))
            {
                return new Uri(text, UriKind.RelativeOrAbsolute);
            }
            if (type == typeof(ImageSource))
            {
                return new BitmapImage(new Uri(text, UriKind.RelativeOrAbsolute));
            }
            if (type == typeof(Type))
            {
                string[] parts = text.Split(':');
                return parts.Length == 1 ? ResolveType(XNamespace.None, text) : ResolveType(element.GetNamespaceOfPrefix(parts[0]), parts[1]);
            }
            // Conversion uses the target type's static Parse with the invariant culture instead of
            // Silverlight's type converters, so a type with no Parse(string) cannot be set from
            // text.
            MethodInfo parse = type.GetMethod("Parse", new[] { typeof(string), typeof(IFormatProvider) });
            return parse != null
                ? parse.Invoke(null, new object[] { text, CultureInfo.InvariantCulture })
                : type.GetMethod("Parse", new[] { typeof(string) }).Invoke(null, new object[] { text });
        }

        private object FindResource(string key)
        {
            for (int i = m_stack.Count - 1; i >= 0; i--)
            {
                ResourceDictionary resources = (m_stack[i] as FrameworkElement)?.Resources ?? (m_stack[i] as Application)?.Resources;
                if (resources != null && resources.ContainsKey(key))
                {
                    return resources[key];
                }
            }
            return Application.Current.Resources[key];
        }

        private static Type ResolveType(XNamespace ns, string name)
        {
            string uri = ns.NamespaceName;
            IEnumerable<string> fullNames = uri == "" || uri == Presentation
                ? PresentationNamespaces.Select(n => n + "." + name)
                : new[] { uri.Substring("clr-namespace:".Length).Split(';')[0] + "." + name };
            Type type = fullNames
                .SelectMany(n => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(n)))
                .FirstOrDefault(t => t != null);
            if (type == null)
            {
                throw new TypeLoadException("XAML type not found: " + uri + " " + name);
            }
            return type;
        }
    }
}
