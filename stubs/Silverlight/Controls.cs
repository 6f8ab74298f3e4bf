// Stand-in of the Silverlight runtime (no drawing): the controls, media and animation types the
// project's files call. They keep their values; MediaElement decodes nothing, and the plug-in's
// part reports what the media pipeline would.
namespace System.Windows.Controls
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Markup;
    using System.Windows.Media;

    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        /// <summary>
        /// A plain list accepts an element that already has a parent, which Silverlight refuses
        /// with an exception.
        /// </summary>
        public List<UIElement> Children { get; } = new List<UIElement>();

        internal override IList<DependencyObject> VisualChildren
        {
            get { return Children.ToArray(); }
        }
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty = new DependencyProperty("Left");
        public static readonly DependencyProperty TopProperty = new DependencyProperty("Top");
    }

    public class Control : FrameworkElement
    {
        private ControlTemplate template;
        private FrameworkElement templateRoot;

        public ControlTemplate Template
        {
            get { return template; }
            set
            {
                template = value;
                templateRoot = value?.LoadContent();
            }
        }

        internal override IList<DependencyObject> VisualChildren
        {
            get { return templateRoot == null ? base.VisualChildren : new DependencyObject[] { templateRoot }; }
        }
    }

    [ContentProperty("Content")]
    public class ControlTemplate
    {
        // The stand-in builds the template's tree once, for the one control that uses it.
        public FrameworkElement Content { get; set; }

        public FrameworkElement LoadContent()
        {
            return Content;
        }
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        public object Content { get; set; }

        internal override IList<DependencyObject> VisualChildren
        {
            get { return Template == null && Content is UIElement ? new DependencyObject[] { (UIElement)Content } : base.VisualChildren; }
        }
    }

    [ContentProperty("Content")]
    public class UserControl : Control
    {
        public UIElement Content { get; set; }

        internal override IList<DependencyObject> VisualChildren
        {
            get { return Content == null ? base.VisualChildren : new DependencyObject[] { Content }; }
        }
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        // The plug-in's part: the user's click.
        public void RaiseClick()
        {
            Click?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
        public double FontSize { get; set; } = 11;
        public FontFamily FontFamily { get; set; }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class Slider : Control
    {
        private double value;

        /// <summary>
        /// Changing Minimum or Maximum does not re-clamp Value here, as Silverlight's range control
        /// does.
        /// </summary>
        public double Minimum { get; set; }
        public double Maximum { get; set; } = 1;
        public double SmallChange { get; set; }
        public double LargeChange { get; set; }

        public event RoutedPropertyChangedEventHandler<double> ValueChanged;

        // As in Silverlight, the value is kept between Minimum and Maximum, and a change is reported.
        public double Value
        {
            get { return value; }
            set
            {
                double old = this.value;
                this.value = Math.Max(Minimum, Math.Min(Maximum, value));
                if (!old.Equals(this.value))
                {
                    ValueChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<double>(old, this.value));
                }
            }
        }
    }

    public class MediaElement : FrameworkElement
    {
        private Uri source;
        private MediaElementState state = MediaElementState.Closed;

        public bool AutoPlay { get; set; } = true;
        public double Volume { get; set; } = 0.5;
        public Stretch Stretch { get; set; } = Stretch.Uniform;
        /// <summary>
        /// Position never advances with playback here, unlike Silverlight. Besides direct sets,
        /// only Source, Stop and ReportEnded change it.
        /// </summary>
        public TimeSpan Position { get; set; }
        public Duration NaturalDuration { get; private set; } = Duration.Automatic;
        public double BufferingProgress { get; private set; }

        public event RoutedEventHandler MediaOpened;
        public event RoutedEventHandler MediaEnded;
        public event EventHandler<ExceptionRoutedEventArgs> MediaFailed;
        public event RoutedEventHandler CurrentStateChanged;
        public event RoutedEventHandler BufferingProgressChanged;

        public Uri Source
        {
            get { return source; }
            set
            {
                source = value;
                Position = TimeSpan.Zero;
                NaturalDuration = Duration.Automatic;
                CurrentState = value == null ? MediaElementState.Closed : MediaElementState.Opening;
            }
        }

        public MediaElementState CurrentState
        {
            get { return state; }
            private set
            {
                if (state != value)
                {
                    state = value;
                    CurrentStateChanged?.Invoke(this, new RoutedEventArgs());
                }
            }
        }

        // Media still opening starts by itself (AutoPlay) once it is open.
        public void Play()
        {
            if (source != null && state != MediaElementState.Opening && state != MediaElementState.Closed)
            {
                CurrentState = MediaElementState.Playing;
            }
        }

        public void Pause()
        {
            if (state == MediaElementState.Playing)
            {
                CurrentState = MediaElementState.Paused;
            }
        }

        public void Stop()
        {
            if (source != null)
            {
                Position = TimeSpan.Zero;
                CurrentState = MediaElementState.Stopped;
            }
        }

        // The plug-in's part: what the media pipeline reports for the current source.
        public void ReportOpened(TimeSpan duration)
        {
            NaturalDuration = new Duration(duration);
            CurrentState = AutoPlay ? MediaElementState.Playing : MediaElementState.Stopped;
            MediaOpened?.Invoke(this, new RoutedEventArgs());
        }

        public void ReportBuffering(double progress)
        {
            BufferingProgress = progress;
            CurrentState = progress < 1 ? MediaElementState.Buffering : MediaElementState.Playing;
            BufferingProgressChanged?.Invoke(this, new RoutedEventArgs());
        }

        public void ReportEnded()
        {
            Position = NaturalDuration.HasTimeSpan ? NaturalDuration.TimeSpan : Position;
            CurrentState = MediaElementState.Paused;
            MediaEnded?.Invoke(this, new RoutedEventArgs());
        }

        public void ReportFailed()
        {
            CurrentState = MediaElementState.Closed;
            // Every failure carries this same fixed message, whatever would have caused it.
            MediaFailed?.Invoke(this, new ExceptionRoutedEventArgs(new Exception("AG_E_NETWORK_ERROR")));
        }
    }
}

namespace System.Windows.Shapes
{
    using System.Windows.Media;

    public class Rectangle : FrameworkElement
    {
        public Brush Fill { get; set; }
    }
}

namespace System.Windows.Media
{
    using System.Collections.Generic;

    public enum Stretch
    {
        None,
        Fill,
        Uniform,
        UniformToFill
    }

    public enum MediaElementState
    {
        Closed,
        Opening,
        Buffering,
        Playing,
        Paused,
        Stopped
    }

    public class FontFamily
    {
        public FontFamily(string familyName)
        {
            Source = familyName;
        }

        public string Source { get; }
    }

    public class ImageSource : DependencyObject
    {
    }

    public class Brush : DependencyObject
    {
    }

    public class ImageBrush : Brush
    {
        public ImageSource ImageSource { get; set; }
    }

    public static class VisualTreeHelper
    {
        public static int GetChildrenCount(DependencyObject reference)
        {
            return Children(reference).Count;
        }

        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            return Children(reference)[childIndex];
        }

        private static IList<DependencyObject> Children(DependencyObject reference)
        {
            return (reference as FrameworkElement)?.VisualChildren ?? new DependencyObject[0];
        }
    }
}

namespace System.Windows.Media.Imaging
{
    // Keeps its address; the stand-in downloads nothing.
    public class BitmapImage : ImageSource
    {
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; set; }
    }
}

namespace System.Windows.Media.Animation
{
    public enum ClockState
    {
        Active,
        Filling,
        Stopped
    }

    public struct RepeatBehavior
    {
        public static RepeatBehavior Forever
        {
            get { return new RepeatBehavior { HasForever = true }; }
        }

        public bool HasForever { get; private set; }
    }

    // Keeps its state and animates nothing.
    public class Storyboard : DependencyObject
    {
        private ClockState state = ClockState.Stopped;

        public RepeatBehavior RepeatBehavior { get; set; }

        /// <summary>
        /// The state stays Active until Stop, and no Completed event exists. A storyboard that
        /// would finish and hold its end values in Silverlight still reports Active here.
        /// </summary>
        public void Begin()
        {
            state = ClockState.Active;
        }

        public void Stop()
        {
            state = ClockState.Stopped;
        }

        public ClockState GetCurrentState()
        {
            return state;
        }
    }
}

namespace Microsoft.Windows.Controls
{
    using System.Collections.Generic;
    using System.Windows;

    public class TreeView : FrameworkElement
    {
        public List<object> Items { get; } = new List<object>();
    }

    /// <summary>
    /// Derives from TreeView only to share Items. The toolkit's TreeViewItem is a headered items
    /// control, not a TreeView.
    /// </summary>
    public class TreeViewItem : TreeView
    {
        public object Header { get; set; }
    }
}

// Only so that the page's using lines compile.
namespace System.Windows.Documents
{
    public class LineBreak
    {
    }
}

namespace System.Windows.Ink
{
    public class StrokeCollection
    {
    }
}
