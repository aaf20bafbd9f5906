using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using evdaro.Settings;

/// <summary>
/// Where the program's settings live and what the log says about the machine and the program.
/// </summary>
public class SettingsOptions
{
    public string SettingsFilePath { get; }

    public SettingsOptions(string settingsFilePath)
    {
        SettingsFilePath = settingsFilePath;
    }

    public string SystemInformations
    {
        get
        {
            var program = Assembly.GetEntryAssembly()?.GetName();
            return $"{program?.Name} {program?.Version}, {Environment.OSVersion}, .NET {Environment.Version}, {Environment.MachineName}, {DateTime.Now:yyyy-MM-dd HH:mm:ss}";
        }
    }

    /// <summary>
    /// Loads the settings from filename, or from SettingsFilePath when it is null (a settings file
    /// given as the first argument wins); its folder is made so that the first save works.
    /// </summary>
    public Task<JsonSettingsProvider<T>> DeserializeFileAsync<T>(string filename, List<JsonConverter> converters, Action<string> preJsonFix) where T : new()
    {
        var options = filename is null ? this : new SettingsOptions(filename);
        var folder = Path.GetDirectoryName(Path.GetFullPath(options.SettingsFilePath));
        Directory.CreateDirectory(folder);
        return new JsonSettingsProvider<T>(converters, preJsonFix).LoadSettingsAsync(options);
    }
}

internal static class Constants
{
    public const string SettingsFileExtension = ".json";
}

/// <summary>
/// Settings that the settings editor can edit.
/// </summary>
public interface ISettings
{
}
