// Stand-in of the Silverlight runtime's media types: brushes, colours and images are values only,
// nothing is drawn; animation is a renderer's work, so a Storyboard sets its targets at once.
using System.Collections.Generic;
using System.Windows.Controls;

namespace System.Windows.Media
{
    /// <summary>
    /// Only two states exist here; Silverlight's MediaElementState also has Closed, Opening,
    /// Buffering, Paused and others.
    /// </summary>
    public enum MediaElementState { Stopped, Playing }

    public struct Color
    {
        public byte A, R, G, B;

        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color { A = a, R = r, G = g, B = b };

        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    public static class Colors
    {
        public static Color Black => Color.FromArgb(255, 0, 0, 0);
        public static Color White => Color.FromArgb(255, 255, 255, 255);
        public static Color Red => Color.FromArgb(255, 255, 0, 0);
        public static Color Green => Color.FromArgb(255, 0, 128, 0);
        public static Color Blue => Color.FromArgb(255, 0, 0, 255);
        public static Color Yellow => Color.FromArgb(255, 255, 255, 0);
        public static Color Purple => Color.FromArgb(255, 128, 0, 128);
    }

    public abstract class Brush : DependencyObject { }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color) => Color = color;

        public Color Color { get; set; }
    }

    public class ImageBrush : Brush
    {
        public ImageSource ImageSource { get; set; }
    }

    public abstract class ImageSource : DependencyObject { }

    /// <summary>Walks the element tree, as the plug-in does to show the page.</summary>
    public static class VisualTreeHelper
    {
        public static int GetChildrenCount(DependencyObject reference) => Children(reference).Count;

        public static DependencyObject GetChild(DependencyObject reference, int childIndex) => Children(reference)[childIndex];

        /// <summary>
        /// Gives panel children or content directly; in Silverlight a control's visual child is its
        /// template root, so a Button yields that, not its Content.
        /// </summary>
        static IList<UIElement> Children(DependencyObject reference) => reference switch
        {
            Panel panel => panel.Children,
            UserControl user => new[] { user.Content },
            ContentControl { Content: UIElement content } => new[] { content },
            _ => Array.Empty<UIElement>(),
        };
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        public BitmapImage() { }

        public BitmapImage(Uri uriSource) => UriSource = uriSource;

        public Uri UriSource { get; set; }
    }
}

namespace System.Windows.Media.Animation
{
    public abstract class Timeline : DependencyObject
    {
        internal string TargetName, TargetProperty;

        public TimeSpan Duration { get; set; }
    }

    public class DoubleAnimation : Timeline
    {
        public double? To { get; set; }
    }

    public class Storyboard : Timeline
    {
        public List<Timeline> Children { get; } = new List<Timeline>();

        public static void SetTargetName(Timeline element, string name) => element.TargetName = name;

        /// <summary>
        /// Takes a plain property name; Silverlight's takes a PropertyPath.
        /// </summary>
        public static void SetTargetProperty(Timeline element, string path) => element.TargetProperty = path;

        /// <summary>Sets each animation's target property to its To value at once.</summary>
        public void Begin()
        {
            foreach (DoubleAnimation animation in Children)
            {
                object target = NameScope[animation.TargetName];
                target.GetType().GetProperty(animation.TargetProperty).SetValue(target, animation.To.Value);
            }
        }
    }
}
