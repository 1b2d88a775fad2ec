// Stand-in of the Silverlight runtime's elements and controls: they hold their state; nothing is
// drawn. Visibility is Visible and Opacity 1 by default, Width and Height NaN until set.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }

    public class RoutedEventArgs : EventArgs { }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class DependencyObject
    {
        /// <summary>The names of the XAML tree this object was loaded in.</summary>
        internal Dictionary<string, object> NameScope;
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public double Opacity { get; set; } = 1;
        public event MouseEventHandler MouseEnter;
        public event MouseEventHandler MouseLeave;

        /// <summary>Plug-in side: the mouse moves onto the element.</summary>
        public void OnMouseEnter() => MouseEnter?.Invoke(this, new MouseEventArgs());

        /// <summary>Plug-in side: the mouse moves off the element.</summary>
        public void OnMouseLeave() => MouseLeave?.Invoke(this, new MouseEventArgs());
    }

    public class FrameworkElement : UIElement
    {
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public string Name { get; set; }
        public DependencyObject Parent { get; internal set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();

        public object FindName(string name) => NameScope != null && NameScope.TryGetValue(name, out object found) ? found : null;
    }

    public class ResourceDictionary : Dictionary<object, object> { }
}

namespace System.Windows.Input
{
    public class MouseEventArgs : RoutedEventArgs { }

    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public Brush Background { get; set; }
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class UserControl : Control
    {
        protected internal UIElement Content { get; set; }
    }

    public class Label : ContentControl { }

    public class ComboBoxItem : ContentControl { }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        /// <summary>Plug-in side: the user clicks the button.</summary>
        public virtual void OnClick() => Click?.Invoke(this, new RoutedEventArgs());
    }

    public class RadioButton : Button
    {
        bool? isChecked = false;

        public string GroupName { get; set; }

        /// <summary>Checking one unchecks the others of its GroupName.</summary>
        public bool? IsChecked
        {
            get => isChecked;
            set
            {
                isChecked = value;
                if (value == true && NameScope != null)
                {
                    foreach (RadioButton other in NameScope.Values.OfType<RadioButton>().Where(r => r != this && r.GroupName == GroupName))
                    {
                        other.isChecked = false;
                    }
                }
            }
        }

        public override void OnClick()
        {
            IsChecked = true;
            base.OnClick();
        }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
        public Brush Foreground { get; set; }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class ComboBox : Control
    {
        public List<object> Items { get; } = new List<object>();
        public int SelectedIndex { get; set; } = -1;
    }

    /// <summary>Sound output is a device and is not rebuilt: Play and Stop only set CurrentState.</summary>
    public class MediaElement : FrameworkElement
    {
        public Uri Source { get; set; }
        public bool AutoPlay { get; set; } = true;
        public MediaElementState CurrentState { get; private set; } = MediaElementState.Stopped;

        public void Play() => CurrentState = MediaElementState.Playing;

        public void Stop() => CurrentState = MediaElementState.Stopped;
    }

    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();
    }

    public class Grid : Panel { }

    public class StackPanel : Panel { }
}
