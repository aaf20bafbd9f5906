/*
 * Lets the user edit keyboard shortcuts in a modal dialog. The static Show groups the bindings by
 * command into EditKeyboardBindingItem sections and shows them. The key handler records the
 * combination typed into a binding's text box. The add and remove buttons change both the
 * KeyboardBindings model and the displayed section, so the two stay in step, and the model is
 * saved once the dialog closes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace evdaro.Wpf.CommandBindings
{
    /// <summary>
    /// Interaction logic for EditKeyboardBindingsWindow.xaml
    /// </summary>
    internal partial class EditKeyboardBindingsWindow : Window
    {
        /// <summary>
        /// The model passed to Show; every add and remove goes through it before the matching
        /// section is updated.
        /// </summary>
        KeyboardBindings _CommandBindings;
        /// <summary>
        /// One section per distinct command, used as the ItemsControl's source; the handlers find a
        /// section by comparing command strings.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<EditKeyboardBindingItem> _Bindings;
        public EditKeyboardBindingsWindow()
        {
            WindowHelper.ActivateLanguageWatcher(this);
            ThemeManager.ApplyWindowTheme(this);

            Owner = Application.Current.MainWindow;

            InitializeComponent();

            Initialize();
        }

        public static void Show(KeyboardBindings CommandBindings)
        {
            EditKeyboardBindingsWindow window = new EditKeyboardBindingsWindow();

            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.Owner = Application.Current.MainWindow;

            window.DataContext = CommandBindings;


            // Sorts by command and then groups, so bindings Save/Ctrl+S, Open/Ctrl+O and Save/F2
            // become two sections: Open with one binding, and Save with Ctrl+S then F2. Each
            // section has its own ObservableCollection, so adds and removes show at once.
            window._Bindings =
                new System.Collections.ObjectModel.ObservableCollection<EditKeyboardBindingItem>(
                    from command in
                        from binding in CommandBindings.Bindings
                        orderby binding.Command
                        group binding by binding.Command
                    select new EditKeyboardBindingItem { Command = command.Key, Bindings = new System.Collections.ObjectModel.ObservableCollection<KeyboardBinding>(command.ToArray()) });

            window.ItemsControl.ItemsSource = window._Bindings;

            window._CommandBindings = CommandBindings;

            // ShowDialog blocks until the window closes, and SaveBindings then runs however the
            // dialog was closed.
            window.ShowDialog();

            CommandBindings.SaveBindings();
        }
        private void Initialize()
        {
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
        }

        private void ModifierKey_KeyDown(object sender, KeyEventArgs e)
        {
            var binding = (sender as FrameworkElement).DataContext as KeyboardBinding;
            // Marked handled so the text box does not insert the typed character; its text is only
            // ever set from SetKeys.
            e.Handled = true;
            ModifierKeys modifiers = Keyboard.Modifiers;

            Key key = e.Key;

            // While Alt is held, WPF reports Key.System and puts the real key in SystemKey, so
            // Alt+F is handled here as F.
            if (key == Key.System)
                key = e.SystemKey;


            // Delete, Backspace and Escape pressed without modifiers leave the binding unchanged.
            if (modifiers == ModifierKeys.None)
            {
                if (key == Key.Delete || key == Key.Back || key == Key.Escape)
                    return;
            }


            // A lone modifier, Windows or menu key is not a complete shortcut, so the handler
            // waits for the next key: pressing Ctrl then S stores only Ctrl+S.
            if (key == Key.LeftCtrl || key == Key.RightCtrl || key == Key.LeftAlt || key == Key.RightAlt || key == Key.LeftShift || key == Key.RightShift || key == Key.LWin || key == Key.RWin || key == Key.Clear || key == Key.OemClear || key == Key.Apps)
                return;


            var text = binding.SetKeys(modifiers, key);
            (sender as TextBox).Text = text;
        }
        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            KeyboardBinding Binding = (sender as FrameworkElement).DataContext as KeyboardBinding;
            EditKeyboardBindingItem section = _Bindings.First(k => k.Command.ToString() == Binding.Command.ToString());
            _CommandBindings.RemoveBinding(Binding);
            _Bindings.First(k => k.Command.ToString() == section.Command.ToString()).RemoveBinding(Binding);
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            EditKeyboardBindingItem section = (sender as FrameworkElement).DataContext as EditKeyboardBindingItem;

            // The model creates the new binding, and the same instance is added to the section so
            // its row appears in the list.
            var binding = _CommandBindings.AddBinding(section.Command);
            _Bindings.First(k => k.Command.ToString() == section.Command.ToString()).AddBinding(binding);

        }

        private void EditKeyboardBindingsWindow_Closing(object sender, CancelEventArgs e)
        {
        }
    }
}

/// <summary>
/// One command and its bindings as shown in the dialog; Bindings is observable, so the ItemsControl
/// reflects AddBinding and RemoveBinding.
/// </summary>
internal class EditKeyboardBindingItem
{
    private string _Command ;
    public string Command
    {
        get { return _Command; }
        set { _Command = value; }
    }

    private ObservableCollection<evdaro.Wpf.CommandBindings.KeyboardBinding> _Bindings = new ObservableCollection<evdaro.Wpf.CommandBindings.KeyboardBinding>();
    public ObservableCollection<evdaro.Wpf.CommandBindings.KeyboardBinding> Bindings
    {
        get { return _Bindings; }
        set { _Bindings = value; }
    }
    public void AddBinding(evdaro.Wpf.CommandBindings.KeyboardBinding binding)
    {
        Bindings.Add(binding);
    }
    public void RemoveBinding(evdaro.Wpf.CommandBindings.KeyboardBinding binding)
    {
        // First throws if the binding is not in the collection, so removing one that is absent
        // fails instead of doing nothing.
        Bindings.Remove(Bindings.First(k => k == binding));
    }
}
