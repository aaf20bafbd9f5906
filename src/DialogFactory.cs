using System.Windows;
using Syncfusion.Windows.PropertyGrid;

internal static class DialogFactory
{
    /// <summary>
    /// A window holding a property grid on the value; the settings file's path is its title.
    /// </summary>
    public static Window CreateSettingsEditor(object value, string settingsFilePath, Window owner)
    {
        var grid = new PropertyGrid { SelectedObject = value };
        grid.ConfigurePropertyGrid();

        var window = new Window
        {
            Title = settingsFilePath,
            Content = grid,
            Width = 600,
            Height = 700,
            WindowStartupLocation = WindowStartupLocation.CenterOwner
        };
        if (owner is null)
            WindowHelper.SetOwner(window);
        else
            window.Owner = owner;
        ThemeManager.ApplyWindowTheme(window);
        return window;
    }
}
