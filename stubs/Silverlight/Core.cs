// Stand-in of the Silverlight runtime (no drawing): the element base types the project's files call.
namespace System.Windows
{
    using System.Collections.Generic;
    using System.Windows.Input;

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public struct Thickness
    {
        public double Left, Top, Right, Bottom;

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public override string ToString()
        {
            return Left + "," + Top + "," + Right + "," + Bottom;
        }
    }

    public struct Point
    {
        public double X, Y;
    }

    public struct Duration
    {
        private readonly TimeSpan? timeSpan;

        public Duration(TimeSpan timeSpan)
        {
            this.timeSpan = timeSpan;
        }

        public static Duration Automatic
        {
            get { return new Duration(); }
        }

        public bool HasTimeSpan
        {
            get { return timeSpan.HasValue; }
        }

        // As in Silverlight, a duration that is not known yet has no TimeSpan and throws.
        public TimeSpan TimeSpan
        {
            get
            {
                if (!timeSpan.HasValue)
                {
                    throw new InvalidOperationException("The duration has no TimeSpan.");
                }
                return timeSpan.Value;
            }
        }
    }

    public class DependencyProperty
    {
        internal DependencyProperty(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        public void SetValue(DependencyProperty property, object value)
        {
            values[property] = value;
        }

        /// <summary>
        /// An unset property gives null in this stub, unlike Silverlight, where GetValue gives the
        /// property's default value (0 for Canvas.Left, for instance) when nothing was set.
        /// </summary>
        public object GetValue(DependencyProperty property)
        {
            object value;
            return values.TryGetValue(property, out value) ? value : null;
        }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
        public bool Contains(object key)
        {
            return ContainsKey(key);
        }
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public double Opacity { get; set; } = 1;
        public Cursor Cursor { get; set; }

        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event MouseButtonEventHandler MouseLeftButtonUp;
        public event MouseEventHandler MouseEnter;
        public event MouseEventHandler MouseLeave;

        // The plug-in's part: the user's mouse reaches the element through these.
        public void RaiseMouseLeftButton()
        {
            MouseLeftButtonDown?.Invoke(this, new MouseButtonEventArgs());
            MouseLeftButtonUp?.Invoke(this, new MouseButtonEventArgs());
        }

        public void RaiseMouseEnter()
        {
            MouseEnter?.Invoke(this, new MouseEventArgs());
        }

        public void RaiseMouseLeave()
        {
            MouseLeave?.Invoke(this, new MouseEventArgs());
        }
    }

    public class FrameworkElement : UIElement
    {
        internal Dictionary<string, object> NameScope;

        public string Name { get; set; }
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public Thickness Margin { get; set; }
        public object Tag { get; set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();

        public event RoutedEventHandler Loaded;
        public event EventHandler LayoutUpdated;

        public object FindName(string name)
        {
            object found = null;
            NameScope?.TryGetValue(name, out found);
            return found;
        }

        // The plug-in's part: raised once the element is in the page.
        public void RaiseLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs());
        }

        internal virtual IList<DependencyObject> VisualChildren
        {
            get { return new DependencyObject[0]; }
        }
    }

    public class RoutedEventArgs : EventArgs
    {
        public object OriginalSource { get; set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class ExceptionRoutedEventArgs : RoutedEventArgs
    {
        public ExceptionRoutedEventArgs(Exception errorException)
        {
            ErrorException = errorException;
        }

        public Exception ErrorException { get; }
    }

    public class RoutedPropertyChangedEventArgs<T> : RoutedEventArgs
    {
        public RoutedPropertyChangedEventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue { get; }
        public T NewValue { get; }
    }

    public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);
}

namespace System.Windows.Markup
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

namespace System.Windows.Input
{
    public class Cursor
    {
    }

    public static class Cursors
    {
        public static readonly Cursor Hand = new Cursor();
    }

    public class MouseEventArgs : RoutedEventArgs
    {
        // The stand-in has no pointer: every position is the page's origin.
        public Point GetPosition(UIElement relativeTo)
        {
            return new Point();
        }
    }

    public class MouseButtonEventArgs : MouseEventArgs
    {
        /// <summary>
        /// Nothing in this stub routes mouse events on to parent elements, so Handled stops nothing
        /// here, unlike Silverlight, where a handled button event is not raised on the elements
        /// above the one clicked.
        /// </summary>
        public bool Handled { get; set; }
    }

    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
}
