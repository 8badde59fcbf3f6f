/*
 * Stand-in for Silverlight's controls and media types (System.Windows.Controls, System.Windows.Media):
 * plain element objects holding their properties; nothing is drawn.
 */
using System.Collections;
using System.Collections.Generic;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public VerticalAlignment VerticalContentAlignment { get; set; }
    }

    public class UserControl : Control
    {
        public UIElement Content { get; set; }
    }

    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();
    }

    public class Canvas : Panel { }

    public class TextBlock : FrameworkElement { }

    public class Image : FrameworkElement
    {
        /// <summary>
        /// A plain string here; Silverlight's Image.Source is an ImageSource.
        /// </summary>
        public string Source { get; set; }
        public Media.Stretch Stretch { get; set; }
    }

    public class ListBox : Control
    {
        private object selectedItem;
        public IEnumerable ItemsSource { get; set; }
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (Equals(selectedItem, value))
                    return;
                selectedItem = value;
                // These event arguments carry no AddedItems or RemovedItems, unlike Silverlight's.
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
            }
        }
    }

    public class SelectionChangedEventArgs : RoutedEventArgs { }
}

namespace System.Windows.Media
{
    public enum Stretch { None, Fill, Uniform, UniformToFill }

    public class Transform { }

    public class MatrixTransform : Transform
    {
        public Matrix Matrix { get; set; }
    }

    public struct Matrix
    {
        public double OffsetX { get; set; }
        public double OffsetY { get; set; }
    }
}
