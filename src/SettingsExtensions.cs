/*
 * Loads settings from the configured path, unless the first command-line argument names a file
 * with the settings extension. It can also show an editor dialog and then optionally save the
 * edited values.
 */
using evdaro.Settings;
using System;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;

static class SettingsExtensions
{
    public static Task<JsonSettingsProvider<T>> LoadSettingsAsync<T>(this JsonSettingsProvider<T> settingsProvider, SettingsOptions settingsOptions) where T : new()
    {
        string settingsFilePath = settingsOptions.SettingsFilePath;
        string[] args = Environment.GetCommandLineArgs();
        // args[0] is the program path, so args[1] is the first user argument; launching with "x"
        // plus the settings extension loads that file instead.
        if (args.Length >= 2)
        {
            if (args[1].EndsWith(Constants.SettingsFileExtension, StringComparison.CurrentCultureIgnoreCase))
            {
                settingsFilePath = args[1];
            }
        }
        return settingsProvider.LoadAsync(settingsFilePath);
    }

    public static async Task SaveSettingsAsync<T>(this JsonSettingsProvider<T> settingsProvider, string settingsFilePath, bool saveAfterEdit) where T : ISettings, new()
    {
        // ShowDialog blocks until the editor closes; saving then depends only on saveAfterEdit,
        // not on how the dialog was closed.
        DialogFactory.CreateSettingsEditor(settingsProvider.Value, settingsFilePath, null).ShowDialog();
        if (saveAfterEdit)
        {
            await settingsProvider.SerializeAsync();
        }
    }
}
