// Stand-in of the Silverlight runtime (no drawing): the application, its host, and the XAML
// reader behind LoadComponent.
namespace System.Windows
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Interop;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using System.Xml.Linq;

    public class StartupEventArgs : EventArgs
    {
        public StartupEventArgs(IDictionary<string, string> initParams)
        {
            InitParams = initParams;
        }

        public IDictionary<string, string> InitParams { get; }
    }

    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public class Application
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        public Application()
        {
            Current = this;
            Dispatcher.Instance = new Dispatcher();
            SynchronizationContext.SetSynchronizationContext(Dispatcher.Instance);
        }

        public static Application Current { get; private set; }

        public SilverlightHost Host { get; } = new SilverlightHost();

        public UIElement RootVisual { get; set; }

        public event StartupEventHandler Startup;

        // The plug-in's part: starts the application with the hosting page's initParams.
        public void RaiseStartup(IDictionary<string, string> initParams)
        {
            Startup?.Invoke(this, new StartupEventArgs(initParams));
        }

        // Reads the component's embedded XAML, builds its elements, wires its event attributes to the
        // component's methods, and sets the component's fields of the x:Names.
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string file = resourceLocator.OriginalString.Split('/').Last();
            Assembly assembly = component.GetType().Assembly;
            XElement root;
            using (var stream = assembly.GetManifestResourceStream(assembly.GetManifestResourceNames().Single(n => n.EndsWith(file))))
            {
                root = XElement.Load(stream);
            }
            var names = new Dictionary<string, object>();
            Fill(component, root, component, names);
            ((FrameworkElement)component).NameScope = names;
            // In Silverlight, LoadComponent only builds the tree and the generated code fetches
            // each named element with FindName. Here LoadComponent itself sets every field, public
            // or not, whose name matches an x:Name, and skips names without a field.
            foreach (var name in names)
            {
                component.GetType().GetField(name.Key, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.SetValue(component, name.Value);
            }
        }

        private static object Create(XElement element, object component, Dictionary<string, object> names)
        {
            // Types are matched by local name among this stub's exported types, ignoring the
            // element's XML namespace, which the XAML parser uses to resolve them.
            Type type = typeof(Application).Assembly.GetExportedTypes().Single(t => t.Name == element.Name.LocalName);
            object created = Activator.CreateInstance(type);
            Fill(created, element, component, names);
            return created;
        }

        private static void Fill(object target, XElement element, object component, Dictionary<string, object> names)
        {
            Type type = target.GetType();
            foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                string name = attribute.Name.LocalName;
                EventInfo info = type.GetEvent(name);
                if (attribute.Name == X + "Name")
                {
                    names[attribute.Value] = target;
                    type.GetProperty("Name")?.SetValue(target, attribute.Value);
                }
                else if (attribute.Name.Namespace == X)
                {
                    continue;
                }
                else if (name.Contains('.'))
                {
                    string[] parts = name.Split('.');
                    // Attached values such as Canvas.Left are read only as doubles. The XAML
                    // parser converts them to the property's own type.
                    var property = (DependencyProperty)typeof(Application).Assembly.GetExportedTypes().Single(t => t.Name == parts[0]).GetField(parts[1] + "Property").GetValue(null);
                    ((DependencyObject)target).SetValue(property, double.Parse(attribute.Value, CultureInfo.InvariantCulture));
                }
                else if (info != null)
                {
                    MethodInfo handler = component.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                    info.AddEventHandler(target, Delegate.CreateDelegate(info.EventHandlerType, component, handler));
                }
                else
                {
                    PropertyInfo property = type.GetProperty(name);
                    property.SetValue(target, Convert(attribute.Value, property.PropertyType));
                }
            }
            foreach (XElement child in element.Elements())
            {
                string[] parts = child.Name.LocalName.Split('.');
                if (parts.Length == 2)
                {
                    PropertyInfo property = type.GetProperty(parts[1]);
                    foreach (XElement value in child.Elements())
                    {
                        Add(target, property, value, component, names);
                    }
                }
                else
                {
                    Add(target, type.GetProperty(type.GetCustomAttribute<ContentPropertyAttribute>().Name), child, component, names);
                }
            }
        }

        private static void Add(object target, PropertyInfo property, XElement element, object component, Dictionary<string, object> names)
        {
            object created = Create(element, component, names);
            object current = property.GetValue(target);
            if (current is ResourceDictionary)
            {
                ((ResourceDictionary)current).Add((string)element.Attribute(X + "Key") ?? (string)element.Attribute(X + "Name"), created);
            }
            else if (current is IList)
            {
                ((IList)current).Add(created);
            }
            else
            {
                property.SetValue(target, created);
            }
        }

        /// <summary>
        /// Handles only enums, Thickness, image paths and IConvertible types. Brush, colour or
        /// duration strings, which the XAML parser accepts, throw here.
        /// </summary>
        private static object Convert(string text, Type type)
        {
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            if (type == typeof(Thickness))
            {
                double[] v = text.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                return v.Length == 1 ? new Thickness(v[0], v[0], v[0], v[0]) : new Thickness(v[0], v[1], v[2], v[3]);
            }
            if (type == typeof(ImageSource))
            {
                return new BitmapImage(new Uri(text, UriKind.RelativeOrAbsolute));
            }
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        // The application's location; relative downloads resolve against it.
        public Uri Source { get; set; }

        public Content Content { get; } = new Content();
    }

    public class Content
    {
        private bool isFullScreen;

        // The stand-in's plug-in is 600 by 350 on the page and 1280 by 720 in full screen.
        public double ActualWidth
        {
            get { return isFullScreen ? 1280 : 600; }
        }

        public double ActualHeight
        {
            get { return isFullScreen ? 720 : 350; }
        }

        public event EventHandler Resized;

        // As in Silverlight, the size changes at once and Resized is raised afterwards.
        public bool IsFullScreen
        {
            get { return isFullScreen; }
            // Silverlight ignores a full-screen request that does not come from a user action. The
            // stub always obeys and posts Resized even when the value is unchanged.
            set
            {
                isFullScreen = value;
                Threading.Dispatcher.Instance.Post(s => Resized?.Invoke(this, EventArgs.Empty), null);
            }
        }
    }
}
