/*
 * Same modal about box as AboutWindow, except that the version shows all four parts after a "v."
 * prefix. The constructor defaults the owner to the main window and stores the name before
 * InitializeComponent, because the Initialized handler reads it. ShowAbout then swaps in the given
 * owner, centres the box on it and blocks until it closes. Escape closes the box.
 */
namespace evdaro.Wpf.Windows
{
    using evdaro.Extensions;

    using System;
    using System.Windows;
    using System.Windows.Controls;

    internal partial class AboutWindowAlge : System.Windows.Window
    {
        private string customName;

        public AboutWindowAlge(string customName)
        {
            WindowHelper.ActivateLanguageWatcher(this);
            // Default owner; ShowAbout overrides it.
            this.Owner = System.Windows.Application.Current.MainWindow;
            this.customName = customName;
            InitializeComponent();

        }

        private void Window_Initialized(object sender, EventArgs e)
        {
            System.Reflection.AssemblyName appName = System.Reflection.Assembly.GetEntryAssembly().GetName();

            // fill in informations
            string version = appName.Version.Major.ToString() + "." + appName.Version.Minor.ToString() + "." + appName.Version.Build.ToString() + "." + appName.Version.Revision.ToString();
            this.VersionTextBlock.Text = "v." + version;
            // A null name falls back to the entry assembly's name; an empty string does not.
            NameTextBlock.Text = customName ?? appName.Name;
        }

        /// <summary>
        /// Shows a simple window containing information about the program
        /// </summary>
        public static void ShowAbout(string name, Window owner)
        {
            // Returns only after the box has closed.
            new AboutWindowAlge(name) { Owner = owner, WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner }.ShowDialog();
        }

        private void AboutWindow_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
                this.Close();
        }
    }
}
