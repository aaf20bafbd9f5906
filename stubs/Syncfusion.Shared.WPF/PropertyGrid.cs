// Stand-in for Syncfusion's PropertyGrid: one row per browsable property of its object, with its
// name and an editor: the custom editor registered for the property's type, else a CheckBox (bool),
// a ComboBox (enum) or a TextBox through the property's converter; objects get a nested grid. Edits
// are written to the object. It docks, searches, animates and styles nothing.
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
        private object _selectedObject;

        public object SelectedObject
        {
            get => _selectedObject;
            set
            {
                _selectedObject = value;
                RefreshPropertygrid();
            }
        }

        /// <summary>
        /// This stub never reads PropertyExpandMode: nested objects always get their own indented
        /// rows. In Syncfusion's grid, the mode decides whether nested properties can be expanded.
        /// </summary>
        public PropertyExpandModes PropertyExpandMode { get; set; }

        /// <summary>
        /// ButtonPanelVisibility, SearchBoxVisibility and DisableAnimationOnObjectSelection are
        /// only stored here. No button panel or search box is ever shown, unlike Syncfusion's grid,
        /// where these properties take effect.
        /// </summary>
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
            Content = SelectedObject == null ? null : new ScrollViewer { Content = CreateRows(SelectedObject) };
        }

        private Grid CreateRows(object target)
        {
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(target))
            {
                if (!descriptor.IsBrowsable)
                    continue;

                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                var label = new Label { Content = descriptor.DisplayName };
                var editor = CreateEditor(target, descriptor);
                Grid.SetRow(label, grid.RowDefinitions.Count - 1);
                Grid.SetRow(editor, grid.RowDefinitions.Count - 1);
                Grid.SetColumn(editor, 1);
                grid.Children.Add(label);
                grid.Children.Add(editor);
            }
            return grid;
        }

        private FrameworkElement CreateEditor(object target, PropertyDescriptor descriptor)
        {
            var value = descriptor.GetValue(target);
            var type = descriptor.PropertyType;
            var converter = descriptor.Converter;
            var custom = CustomEditorCollection.FirstOrDefault(e => e.HasPropertyType && e.PropertyType == type);
            if (custom != null)
            {
                var view = new PropertyViewItem { Content = custom.Editor.Create(target.GetType().GetProperty(descriptor.Name)) };
                var item = new PropertyItem { Value = value, CanWrite = !descriptor.IsReadOnly };
                item.PropertyChanged += (s, e) => descriptor.SetValue(target, item.Value);
                // Detach is never called in this stub, even when RefreshPropertygrid drops the
                // editors. Syncfusion's grid calls Detach when a custom editor is removed.
                custom.Editor.Attach(view, item);
                return view;
            }

            if (value != null && type.IsClass && value is not string && value is not System.Collections.IEnumerable)
                return new Border { Margin = new Thickness(8, 0, 0, 4), Child = CreateRows(value) };

            FrameworkElement editor;
            if (type == typeof(bool))
            {
                var checkBox = new CheckBox { IsChecked = (bool)value, VerticalAlignment = VerticalAlignment.Center };
                checkBox.Click += (s, e) => descriptor.SetValue(target, checkBox.IsChecked == true);
                editor = checkBox;
            }
            else if (type.IsEnum)
            {
                var comboBox = new ComboBox { SelectedValuePath = nameof(ComboBoxItem.Tag) };
                foreach (var option in Enum.GetValues(type))
                    comboBox.Items.Add(new ComboBoxItem { Content = converter.ConvertToString(option), Tag = option });
                comboBox.SelectedValue = value;
                comboBox.SelectionChanged += (s, e) => descriptor.SetValue(target, comboBox.SelectedValue);
                editor = comboBox;
            }
            else
            {
                var textBox = new TextBox { Text = converter.ConvertToString(value) };
                void WriteBack()
                {
                    try
                    {
                        descriptor.SetValue(target, converter.ConvertFromString(textBox.Text));
                    }
                    catch (Exception)
                    {
                        // Text that does not convert leaves the property as it is.
                    }
                }
                if (UpdateSourceMode == UpdateSourceMode.PropertyChanged)
                    textBox.TextChanged += (s, e) => WriteBack();
                else
                    textBox.LostFocus += (s, e) => WriteBack();
                editor = textBox;
            }

            editor.IsEnabled = !descriptor.IsReadOnly && (editor is not TextBox || converter.CanConvertFrom(typeof(string)));
            return editor;
        }
    }
}
