/*
 * Shows a modal about box with a name and the entry assembly's version as major.minor.build, and
 * Escape closes it. The constructor makes the application's main window the owner, and ShowAbout
 * then replaces it with the given owner and centres the box on it. The Initialized handler reads
 * customName, so the field must be set before InitializeComponent runs.
 */
namespace evdaro.Wpf.Windows
{
    using evdaro.Extensions;

    using System;
    using System.Windows;
    using System.Windows.Controls;

    internal partial class AboutWindow : System.Windows.Window
    {
        private string customName;

        public AboutWindow(string customName)
        {
            WindowHelper.ActivateLanguageWatcher(this);
            // Default owner; ShowAbout overrides it.
            this.Owner = System.Windows.Application.Current.MainWindow;
            // Assigned before InitializeComponent because the Initialized handler reads it.
            this.customName = customName;
            InitializeComponent();

        }

        private void Window_Initialized(object sender, EventArgs e)
        {
            System.Reflection.AssemblyName appName = System.Reflection.Assembly.GetEntryAssembly().GetName();

            // fill in informations
            string version = appName.Version.Major.ToString() + "." + appName.Version.Minor.ToString() + "." + appName.Version.Build.ToString();
            this.VersionTextBlock.Text = "v" + version;
            // Only null falls back to the assembly name; an empty string is shown as given.
            NameTextBlock.Text = customName ?? appName.Name;
        }

        /// <summary>
        /// Shows a simple window containing information about the program
        /// </summary>
        public static void ShowAbout(string name, Window owner)
        {
            // ShowDialog blocks the caller until the box closes.
            new AboutWindow(name) { Owner = owner, WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner }.ShowDialog();
        }

        private void AboutWindow_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Escape closes the box; other keys pass through.
            if (e.Key == System.Windows.Input.Key.Escape)
                this.Close();
        }
    }
}
