// Stand-in of Silverlight's Application, with the XAML loading behind LoadComponent: it builds the
// tree under the component, registers every x:Name, and attaches each event attribute to the
// component's method of that name. What it can't map is an error naming it.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Linq;

namespace System.Windows
{
    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public class StartupEventArgs : EventArgs { }

    public class Application
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        public Application() => SynchronizationContext.SetSynchronizationContext(Dispatcher.UI);

        public UIElement RootVisual { get; set; }
        public event StartupEventHandler Startup;

        /// <summary>Plug-in side: raises Startup, as the browser plug-in does once it has made the application.</summary>
        public void Start() => Startup?.Invoke(this, new StartupEventArgs());

        /// <summary>Loads "/Assembly;component/Path.xaml", embedded in that assembly, under the component.</summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
            using Stream stream = Assembly.Load(parts[0]).GetManifestResourceStream(parts[1])
                ?? throw new InvalidOperationException("No embedded XAML " + resourceLocator);
            DependencyObject root = (DependencyObject)component;
            root.NameScope = new Dictionary<string, object>();
            Fill(root, root, XDocument.Load(stream).Root);
        }

        static void Fill(DependencyObject component, object target, XElement element)
        {
            foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                if (attribute.Name == X + "Name")
                {
                    component.NameScope.Add(attribute.Value, target);
                    if (target is FrameworkElement named)
                    {
                        named.Name = attribute.Value;
                    }
                }
                else if (attribute.Name.Namespace != X)
                {
                    SetAttribute(component, target, attribute.Name.LocalName, attribute.Value);
                }
            }
            foreach (XElement child in element.Elements())
            {
                string[] propertyElement = child.Name.LocalName.Split('.');
                if (propertyElement.Length == 2)
                {
                    PropertyInfo property = Property(target, propertyElement[1]);
                    foreach (XElement item in child.Elements())
                    {
                        object value = Create(component, item);
                        switch (property.GetValue(target))
                        {
                            case IDictionary dictionary: dictionary.Add((string)item.Attribute(X + "Name") ?? (string)item.Attribute(X + "Key"), value); break;
                            case IList list: list.Add(value); break;
                            default: property.SetValue(target, value); break;
                        }
                    }
                }
                else
                {
                    AddContent(target, Create(component, child));
                }
            }
        }

        static object Create(DependencyObject component, XElement element)
        {
            DependencyObject created = (DependencyObject)Activator.CreateInstance(FindType(element.Name.LocalName));
            created.NameScope = component.NameScope;
            Fill(component, created, element);
            return created;
        }

        static void AddContent(object target, object child)
        {
            switch (target)
            {
                case Panel panel: panel.Children.Add((UIElement)child); break;
                case ContentControl control: control.Content = child; break;
                case UserControl user: user.Content = (UIElement)child; break;
                case ComboBox combo: combo.Items.Add(child); break;
                case Storyboard storyboard: storyboard.Children.Add((Timeline)child); break;
                default: throw new InvalidOperationException("No content for " + target.GetType().Name);
            }
            if (child is FrameworkElement element)
            {
                element.Parent = (DependencyObject)target;
            }
        }

        static void SetAttribute(DependencyObject component, object target, string name, string value)
        {
            string[] attached = name.Split('.');
            EventInfo handled = target.GetType().GetEvent(name);
            if (attached.Length == 2)
            {
                MethodInfo setter = FindType(attached[0]).GetMethod("Set" + attached[1])
                    ?? throw new InvalidOperationException("Unknown attached property " + name);
                setter.Invoke(null, new[] { target, value });
            }
            else if (handled != null)
            {
                MethodInfo handler = component.GetType().GetMethod(value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?? throw new InvalidOperationException("No method " + value + " for " + name);
                handled.AddEventHandler(target, Delegate.CreateDelegate(handled.EventHandlerType, component, handler));
            }
            else
            {
                PropertyInfo property = Property(target, name);
                property.SetValue(target, Convert(value, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType));
            }
        }

        static object Convert(string text, Type type)
        {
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
                // Only relative addresses load here, and an absolute one throws
                // UriFormatException; Silverlight also takes absolute image addresses.
                return new BitmapImage(new Uri(text, UriKind.Relative));
            }
            if (type == typeof(TimeSpan))
            {
                return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
            }
            // Text for a Brush property, such as Foreground="Red", reaches ChangeType here and
            // fails because this stub has no brush converter. Silverlight's XAML parser turns
            // colour names and #hex values into a SolidColorBrush.
            return System.Convert.ChangeType(text, type == typeof(object) ? typeof(string) : type, CultureInfo.InvariantCulture);
        }

        static PropertyInfo Property(object target, string name) => target.GetType().GetProperty(name)
            ?? throw new InvalidOperationException("No property " + name + " on " + target.GetType().Name);

        /// <summary>
        /// Elements are matched by class name among this assembly's public types, whatever their
        /// XML namespace. Silverlight resolves each element by its namespace, including
        /// clr-namespace mappings to other assemblies.
        /// </summary>
        static Type FindType(string name) => typeof(Application).Assembly.GetExportedTypes().FirstOrDefault(t => t.Name == name)
            ?? throw new InvalidOperationException("Unknown element " + name);
    }
}
