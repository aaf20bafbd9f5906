// Stand-in for Syncfusion's PropertyGrid: a plain control that keeps its object, its options and
// its custom editors; it edits nothing.
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Syncfusion.Windows.PropertyGrid
{
    public enum PropertyExpandModes
    {
        FlatMode,
        NestedMode
    }

    public enum UpdateSourceMode
    {
        PropertyChanged,
        LostFocus
    }

    public interface ITypeEditor
    {
        void Attach(PropertyViewItem property, PropertyItem info);

        object Create(PropertyInfo propertyInfo);

        void Detach(PropertyViewItem property);
    }

    public class CustomEditor
    {
        public bool HasPropertyType { get; set; }

        public Type PropertyType { get; set; }

        public ITypeEditor Editor { get; set; }
    }

    public class CustomEditorCollection : List<CustomEditor>
    {
    }

    public class PropertyViewItem : ContentControl
    {
    }

    public class PropertyItem : INotifyPropertyChanged
    {
        private object _value;

        public event PropertyChangedEventHandler PropertyChanged;

        public object Value
        {
            get => _value;
            set
            {
                _value = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
            }
        }

        public bool CanWrite { get; set; }
    }

    public class PropertyGrid : ContentControl
    {
        public object SelectedObject { get; set; }

        public PropertyExpandModes PropertyExpandMode { get; set; }

        public Visibility ButtonPanelVisibility { get; set; }

        public Visibility SearchBoxVisibility { get; set; }

        public bool DisableAnimationOnObjectSelection { get; set; }

        public UpdateSourceMode UpdateSourceMode { get; set; }

        public CustomEditorCollection CustomEditorCollection { get; } = new();

        /// <summary>
        /// Shows the selected object again.
        /// </summary>
        public void RefreshPropertygrid()
        {
            Content = SelectedObject;
        }
    }
}
