using System.Windows;

internal static partial class WindowHelper
{
    /// <summary>
    /// Shows the content in a window of its own, owned by the main window.
    /// </summary>
    public static void ShowUserControl(object content, string title, bool modal)
    {
        var window = new Window
        {
            Content = content,
            Title = title,
            Width = 800,
            Height = 600,
            WindowStartupLocation = WindowStartupLocation.CenterOwner
        };
        WindowHelper.SetOwner(window);
        ThemeManager.ApplyWindowTheme(window);

        if (modal)
            window.ShowDialog();
        else
            window.Show();
    }
}
