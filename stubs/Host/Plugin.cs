// Stand-in of the Silverlight browser plug-in: it starts App as the plug-in would, runs the UI loop
// and takes the user's actions, one a line (see README.md), writing what they show.
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using BrainAppWeb;

namespace Host
{
    public sealed class Plugin
    {
        readonly TextWriter output;
        Uri navigated = HtmlPage.Window.Address;

        public Plugin(TextWriter output)
        {
            this.output = output;
            App app = new App();
            app.Start();
            Page = (FrameworkElement)app.RootVisual;
        }

        public FrameworkElement Page { get; }

        /// <summary>Carries out one action: click, enter, leave, select, wait or show.</summary>
        public void Do(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return;
            }
            object element = words.Length > 1 ? Page.FindName(words[1]) : null;
            if (words[0] == "wait" && words.Length == 2)
            {
                Dispatcher.Pump(TimeSpan.FromSeconds(double.Parse(words[1], CultureInfo.InvariantCulture)));
            }
            else if (words[0] == "show" && words.Length == 1)
            {
                ShowAll(Page);
            }
            else if (element is not FrameworkElement target)
            {
                output.WriteLine(words.Length > 1 ? "no element " + words[1] : "unknown action: " + line);
            }
            else if (words[0] == "show")
            {
                output.WriteLine(Describe(target));
            }
            else if (!Shows(target))
            {
                output.WriteLine(target.Name + " does not show: refused");
            }
            else if (words[0] == "click" && target is Button button)
            {
                button.OnClick();
            }
            else if (words[0] == "enter")
            {
                target.OnMouseEnter();
            }
            else if (words[0] == "leave")
            {
                target.OnMouseLeave();
            }
            else if (words[0] == "select" && target is ComboBox combo && words.Length == 3)
            {
                combo.SelectedIndex = int.Parse(words[2]);
            }
            else
            {
                output.WriteLine("unknown action: " + line);
            }
            if (HtmlPage.Window.Address != navigated)
            {
                navigated = HtmlPage.Window.Address;
                output.WriteLine("navigate " + navigated);
            }
        }

        static bool Shows(FrameworkElement element)
        {
            for (DependencyObject node = element; node is FrameworkElement shown; node = shown.Parent)
            {
                if (shown.Visibility != Visibility.Visible)
                {
                    return false;
                }
            }
            return true;
        }

        void ShowAll(DependencyObject node)
        {
            if (node is UIElement { Visibility: Visibility.Collapsed })
            {
                return;
            }
            if (node is FrameworkElement { Name: not null } named)
            {
                output.WriteLine(Describe(named));
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(node); i++)
            {
                ShowAll(VisualTreeHelper.GetChild(node, i));
            }
        }

        static string Describe(FrameworkElement element)
        {
            string state = element switch
            {
                TextBlock text => Quote(text.Text) + (text.Foreground is SolidColorBrush ink ? " ink " + ink.Color : ""),
                RadioButton radio => Quote(radio.Content) + " checked " + radio.IsChecked,
                ContentControl control => Quote(control.Content is TextBlock inner ? inner.Text : control.Content),
                ComboBox combo => "selected " + combo.SelectedIndex,
                Image image => "source " + (image.Source as BitmapImage)?.UriSource,
                MediaElement sound => sound.CurrentState.ToString(),
                _ => "",
            };
            return element.Name + (state == "" ? "" : " " + state) + " " + element.Visibility + " opacity " + element.Opacity.ToString(CultureInfo.InvariantCulture)
                + (double.IsNaN(element.Width) ? "" : " width " + element.Width.ToString(CultureInfo.InvariantCulture))
                + (double.IsNaN(element.Height) ? "" : " height " + element.Height.ToString(CultureInfo.InvariantCulture));
        }

        static string Quote(object content) => "\"" + content + "\"";
    }
}
