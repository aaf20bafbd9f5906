// Stand-in for Syncfusion's DockingManager: a plain panel that hosts its children and keeps the
// docking values set on them; it docks nothing. Its dock state file lists each named child's
// state and side.
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Syncfusion.Windows.Tools.Controls
{
    public enum DockState
    {
        Dock,
        Float,
        AutoHidden,
        Hidden,
        Document
    }

    public enum DockSide
    {
        Left,
        Top,
        Right,
        Bottom,
        Tabbed,
        None
    }

    /// <summary>
    /// This stub derives from Grid, so children without Grid.Row or Grid.Column all overlap in the
    /// first cell. Syncfusion's DockingManager instead arranges its children into docked, floating
    /// or tabbed windows.
    /// </summary>
    public class DockingManager : Grid
    {
        public bool UseDocumentContainer { get; set; }

        public bool IsVS2010DraggingEnabled { get; set; }

        public static readonly DependencyProperty HeaderProperty = DependencyProperty.RegisterAttached("Header", typeof(object), typeof(DockingManager));
        public static readonly DependencyProperty IconProperty = DependencyProperty.RegisterAttached("Icon", typeof(Brush), typeof(DockingManager));
        public static readonly DependencyProperty StateProperty = DependencyProperty.RegisterAttached("State", typeof(DockState), typeof(DockingManager));
        public static readonly DependencyProperty CanCloseProperty = DependencyProperty.RegisterAttached("CanClose", typeof(bool), typeof(DockingManager), new PropertyMetadata(true));
        public static readonly DependencyProperty CanDockProperty = DependencyProperty.RegisterAttached("CanDock", typeof(bool), typeof(DockingManager), new PropertyMetadata(true));
        public static readonly DependencyProperty CanDocumentProperty = DependencyProperty.RegisterAttached("CanDocument", typeof(bool), typeof(DockingManager));
        public static readonly DependencyProperty DockToFillProperty = DependencyProperty.RegisterAttached("DockToFill", typeof(bool), typeof(DockingManager));
        public static readonly DependencyProperty SideInDockedModeProperty = DependencyProperty.RegisterAttached("SideInDockedMode", typeof(DockSide), typeof(DockingManager));

        public static void SetHeader(DependencyObject element, object value) => element.SetValue(HeaderProperty, value);
        public static void SetIcon(DependencyObject element, Brush value) => element.SetValue(IconProperty, value);
        public static void SetState(DependencyObject element, DockState value) => element.SetValue(StateProperty, value);
        public static DockState GetState(DependencyObject element) => (DockState)element.GetValue(StateProperty);
        public static void SetCanClose(DependencyObject element, bool value) => element.SetValue(CanCloseProperty, value);
        public static void SetCanDock(DependencyObject element, bool value) => element.SetValue(CanDockProperty, value);
        public static void SetCanDocument(DependencyObject element, bool value) => element.SetValue(CanDocumentProperty, value);
        public static void SetDockToFill(DependencyObject element, bool value) => element.SetValue(DockToFillProperty, value);
        public static void SetSideInDockedMode(DependencyObject element, DockSide value) => element.SetValue(SideInDockedModeProperty, value);
        public static DockSide GetSideInDockedMode(DependencyObject element) => (DockSide)element.GetValue(SideInDockedModeProperty);

        public bool SaveDockState(string path)
        {
            File.WriteAllLines(path, Children.OfType<FrameworkElement>().Select(c => $"{c.Name};{GetState(c)};{GetSideInDockedMode(c)}"));
            return true;
        }

        public bool LoadDockState(string path)
        {
            foreach (var fields in File.ReadAllLines(path).Select(l => l.Split(';')))
            {
                var child = Children.OfType<FrameworkElement>().FirstOrDefault(c => c.Name == fields[0]);
                if (child is null)
                    continue;
                SetState(child, Enum.Parse<DockState>(fields[1]));
                SetSideInDockedMode(child, Enum.Parse<DockSide>(fields[2]));
            }
            return true;
        }
    }
}
