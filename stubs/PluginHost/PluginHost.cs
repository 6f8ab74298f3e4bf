// Stand-in of the browser plug-in's part: starts the application with the hosting page's
// initParams, passes the user's actions and the media pipeline's reports in, one a line from
// standard input, runs the dispatcher after each, and prints what the page shows.
namespace SyvaLio
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Browser;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;

    public class PluginHost
    {
        private readonly App app = new App();

        // Starts the page; the dispatcher has not run yet, so no download or reply is in.
        public PluginHost(string initParams, string pageAddress)
        {
            HtmlPage.Document.DocumentUri = new Uri(pageAddress);
            app.Host.Source = new Uri(Path.GetDirectoryName(typeof(App).Assembly.Location) + "/");
            app.RaiseStartup(initParams.Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : ""));
            foreach (FrameworkElement element in Elements(app.RootVisual))
            {
                element.RaiseLoaded();
            }
        }

        public Page Page
        {
            get { return (Page)app.RootVisual; }
        }

        public static void Main(string[] args)
        {
            var host = new PluginHost(args.Length > 0 ? args[0] : "", args.Length > 1 ? args[1] : "http://localhost:8080/clips/player.html");
            Dispatcher.Run();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                host.Do(line, Console.Out);
            }
        }

        public FrameworkElement Find(string name)
        {
            return Elements(app.RootVisual).FirstOrDefault(e => e.Name == name) ?? throw new ArgumentException("No element named " + name);
        }

        // One action of the user or report of the media pipeline, then the dispatcher runs.
        public void Do(string line, TextWriter output = null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            MediaElement media = Page.mediaPlayer;
            switch (words.FirstOrDefault())
            {
                case "click":
                    FrameworkElement target = Find(words[1]);
                    if (target is Button button)
                    {
                        button.RaiseClick();
                    }
                    else
                    {
                        target.RaiseMouseLeftButton();
                    }
                    break;
                case "enter":
                    Find(words[1]).RaiseMouseEnter();
                    break;
                case "leave":
                    Find(words[1]).RaiseMouseLeave();
                    break;
                case "slide":
                    ((Slider)Find(words[1])).Value = double.Parse(words[2], CultureInfo.InvariantCulture);
                    break;
                case "media" when words[1] == "opened":
                    media.ReportOpened(TimeSpan.Parse(words[2], CultureInfo.InvariantCulture));
                    break;
                case "media" when words[1] == "buffering":
                    media.ReportBuffering(double.Parse(words[2], CultureInfo.InvariantCulture));
                    break;
                case "media" when words[1] == "ended":
                    media.ReportEnded();
                    break;
                case "media" when words[1] == "failed":
                    media.ReportFailed();
                    break;
                case "escape":
                    Application.Current.Host.Content.IsFullScreen = false;
                    break;
                case "show":
                    break;
                default:
                    output?.WriteLine("? " + line);
                    return;
            }
            Dispatcher.Run();
            if (words[0] == "show")
            {
                Show(output ?? Console.Out);
            }
        }

        private void Show(TextWriter output)
        {
            output.WriteLine("page {0}x{1}", Page.Width, Page.Height);
            foreach (FrameworkElement e in Elements(Page).Where(e => !string.IsNullOrEmpty(e.Name)))
            {
                string line = e.Name + ": " + e.GetType().Name + (e.Visibility == Visibility.Collapsed ? " collapsed" : "");
                line += e.Opacity != 1 ? " opacity=" + e.Opacity : "";
                line += double.IsNaN(e.Width) ? "" : " size=" + e.Width + "x" + e.Height;
                line += e.GetValue(Canvas.LeftProperty) != null ? " at=" + e.GetValue(Canvas.LeftProperty) + "," + e.GetValue(Canvas.TopProperty) : "";
                ResourceDictionary resources = e is Button && VisualTreeHelper.GetChildrenCount(e) > 0 ? ((FrameworkElement)VisualTreeHelper.GetChild(e, 0)).Resources : e.Resources;
                line += string.Concat(resources.Where(r => r.Value is Storyboard).Select(r => " " + r.Key + "=" + ((Storyboard)r.Value).GetCurrentState()));
                line += e switch
                {
                    TextBlock t => " text=\"" + t.Text + "\"",
                    Slider s => " value=" + s.Value,
                    ClipsControl c => " text=\"" + c.textBlock.Text + "\" image=" + ((BitmapImage)c.centerImgBrush.ImageSource).UriSource,
                    MediaElement m => " source=" + m.Source + " state=" + m.CurrentState + " position=" + m.Position + " duration="
                        + (m.NaturalDuration.HasTimeSpan ? m.NaturalDuration.TimeSpan.ToString() : "-") + " volume=" + m.Volume + " stretch=" + m.Stretch,
                    _ => "",
                };
                output.WriteLine(line);
            }
            output.WriteLine("navigated to: " + HtmlPage.Window.NavigatedTo);
        }

        private static IEnumerable<FrameworkElement> Elements(DependencyObject root)
        {
            yield return (FrameworkElement)root;
            // The walk stops at every ClipsControl, so elements inside a clip's layout are never
            // found or shown. VisualTreeHelper itself would return the control's content.
            for (int i = 0; i < (root is ClipsControl ? 0 : VisualTreeHelper.GetChildrenCount(root)); i++)
            {
                foreach (FrameworkElement child in Elements(VisualTreeHelper.GetChild(root, i)))
                {
                    yield return child;
                }
            }
        }
    }
}
