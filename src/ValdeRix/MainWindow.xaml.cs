using System.Windows;

namespace ValdeRix
{
    /// <summary>
    /// The program's window: received lines and times, the connected event and the API log.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly App app = (App)Application.Current;

        public MainWindow()
        {
            ThemeManager.ApplyWindowTheme(this);
            InitializeComponent();

            DataContext = app;
            RuntimesList.ItemsSource = app.TimingClient.Runtimes;
            LogsList.ItemsSource = app.LanraNiaClient.Logs;
            EventPanel.DataContext = app.LanraNiaClient;
        }

        private void Reconnect_Click(object sender, RoutedEventArgs e)
        {
            app.TimingClient.ReconnectDevices();
        }

        /// <summary>
        /// Empty text gives a random time.
        /// </summary>
        private void Simulate_Click(object sender, RoutedEventArgs e)
        {
            app.TimingClient.SimulateRuntime(SimulateTextBox.Text);
        }

        private async void Settings_Click(object sender, RoutedEventArgs e)
        {
            await app.Settings.SaveSettingsAsync(app.SettingsOptions.SettingsFilePath, true);
        }
    }
}
