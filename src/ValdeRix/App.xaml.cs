using System;
using System.Windows;
using System.Collections.Generic;
using System.Management;
using System.Windows.Threading;
using ValdeRix.Communication;
using Syncfusion.SfSkinManager;

namespace ValdeRix
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
		public evdaro.Settings.JsonSettingsProvider<Settings> Settings { get; set; }
		public LogService Log { get; private set; }
		public SettingsOptions SettingsOptions { get; private set; }
		internal LanraNiaApi LanraNiaClient { get; set; }
		internal Timing TimingClient { get; set; }

		protected override async void OnStartup(StartupEventArgs e)
		{
			if (WindowHelper.IsFirstInstance(this))
			{
				WindowHelper.StopRunning(this);
				SettingsOptions = new SettingsOptions(@"Settings/settings.json");
				Settings = await SettingsOptions.DeserializeFileAsync<Settings>(null, new List<System.Text.Json.Serialization.JsonConverter> { new CustomJsonConverter() }, null);
				// Uses the options' system information, so they must exist first.
				Log = new LogService(@"Logs", SettingsOptions.SystemInformations);
				// Locale and theme come from the loaded settings, so these calls must follow
				// deserialization.
				WindowHelper.ChangeLocale(this, Settings.Value.Locale);
				WindowHelper.ChangeTheme(this, Settings.Value.Theme);
				AssemblyLoader.RegisterResolver();
				
				LanraNiaClient = new LanraNiaApi();
				TimingClient = new Timing();
				TimingClient.ReconnectDevices();
				// Called last, after the awaited load, so Startup handlers see loaded settings and
				// created clients; a second instance never raises Startup.
				base.OnStartup(e);
			}
		}

		/// <summary>
		/// Raised by base.OnStartup, once the settings and clients exist.
		/// </summary>
		private void App_Startup(object sender, StartupEventArgs e)
		{
			new MainWindow().Show();
		}

		protected override void OnExit(ExitEventArgs e)
		{
			// A second instance loaded no settings.
			Settings?.Serialize();
			base.OnExit(e);
		}
	}
}
