using evdaro.Wpf.Settings;
using Syncfusion.Windows.Shared;
using System.Windows;

/// <summary>
/// Extension class for automatic persitance storage of window data
/// </summary>
static class WindowPersistenceExtensions
{
    /// <summary>
    /// The created object is discarded here; the window itself is passed to it.
    /// </summary>
    public static void PersistWindow(this Window window, WindowPersistanceSettings data)
    {
        _ = new WindowPersistence(window, data);
    }
}
