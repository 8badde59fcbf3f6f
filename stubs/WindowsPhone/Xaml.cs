/*
 * Stand-in for Silverlight's XAML parser behind Application.LoadComponent: builds the elements of an
 * embedded .xaml file on the given root object.
 */
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class Xaml
    {
        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

        /// <summary>The resource is the part of "/Assembly;component/X.xaml" after "component/", in the root's assembly.</summary>
        public static void Load(object root, Uri resourceLocator)
        {
            XElement element = Read(root.GetType().Assembly, resourceLocator);
            Fill(root, element, root);
        }

        internal static XElement Read(Assembly assembly, Uri resourceLocator)
        {
            string path = resourceLocator.OriginalString;
            int at = path.IndexOf("component/");
            // Only the part after component/ is used, looked up in the given assembly; Silverlight
            // uses the assembly named in the URI.
            string name = at < 0 ? path.TrimStart('/') : path.Substring(at + "component/".Length);
            using (var stream = assembly.GetManifestResourceStream(name))
                return stream == null ? null : XElement.Load(stream);
        }

        private static void Fill(object target, XElement element, object root)
        {
            Type type = target.GetType();
            foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                string name = attribute.Name.LocalName;
                if (attribute.Name.NamespaceName == XamlNamespace)
                {
                    if (name == "Name")
                    {
                        ((FrameworkElement)root).Names[attribute.Value] = target;
                        ((FrameworkElement)target).Name = attribute.Value;
                    }
                    continue;
                }
                EventInfo handler = type.GetEvent(name);
                if (handler != null)
                {
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, root, attribute.Value));
                    continue;
                }
                PropertyInfo property = type.GetProperty(name);
                property.SetValue(target, TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(attribute.Value));
            }
            foreach (XElement child in element.Elements())
            {
                string name = child.Name.LocalName;
                if (name.Contains('.'))
                {
                    var collection = (IList)type.GetProperty(name.Substring(name.IndexOf('.') + 1)).GetValue(target);
                    foreach (XElement item in child.Elements())
                        collection.Add(Create(item, root));
                }
                else if (target is Panel panel)
                    panel.Children.Add((UIElement)Create(child, root));
                else
                    ((UserControl)target).Content = (UIElement)Create(child, root);
            }
        }

        private static object Create(XElement element, object root)
        {
            string ns = element.Name.NamespaceName;
            // The presentation namespace maps to System.Windows.Controls alone, so elements that
            // Silverlight places in other namespaces, such as System.Windows.Shapes, are not found
            // here.
            ns = ns == Presentation ? "System.Windows.Controls" : ns.Substring("clr-namespace:".Length).Split(';')[0];
            Type type = AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(ns + "." + element.Name.LocalName)).First(t => t != null);
            object created = Activator.CreateInstance(type);
            Fill(created, element, root);
            return created;
        }

        /// <summary>The class named by x:Class of an embedded .xaml file, or null when there is no such file.</summary>
        internal static Type ClassOf(Assembly assembly, Uri source)
        {
            XElement element = Read(assembly, source);
            return element == null ? null : assembly.GetType(element.Attribute(XName.Get("Class", XamlNamespace)).Value);
        }
    }
}
