/*
 * Saves a window's state and normal bounds into a WindowPersistanceSettings object when it closes
 * and restores them when it opens. The constructor applies the saved position at once and again on
 * Loaded. Closing detaches both handlers after writing the values back.
 */
using System.ComponentModel;
using System.Windows;
using evdaro.Wpf.Settings;

internal class WindowPersistence
{
    private Window window;

    private WindowPersistanceSettings windowPersistanceSettings;

    public WindowPersistence(
        Window window,
        WindowPersistanceSettings windowPersistanceSettings)
    {
        this.window = window;
        this.windowPersistanceSettings =
            windowPersistanceSettings;
        // Manual placement makes WPF honour the Left and Top set by RestorePosition instead of
        // positioning the window itself.
        window.WindowStartupLocation =
            WindowStartupLocation.Manual;
        window.Closing += OnClosing;
        RestorePosition();
        window.Loaded += RestorePosition;
    }

    private void OnClosing(object? sender, CancelEventArgs e)
    {
        window.Loaded -= RestorePosition;
        window.Closing -= OnClosing;

        windowPersistanceSettings.State =
            window.WindowState;
        // Bounds are saved only in the normal state, so closing while maximized or minimized keeps
        // the last normal bounds; the casts truncate, so 100.7 becomes 100.
        if (windowPersistanceSettings.State == WindowState.Normal)
        {
            windowPersistanceSettings.Left =
                (int)window.Left;
            windowPersistanceSettings.Top = (int)window.Top;

            windowPersistanceSettings.Width =
                (int)window.Width;
            windowPersistanceSettings.Height =
                (int)window.Height;
        }
    }

    private void RestorePosition(
        object sender,
        RoutedEventArgs e)
    {
        RestorePosition();
    }

    private void RestorePosition()
    {
        if (windowPersistanceSettings
            .PositionPersistanceEnabled)
        {
            // Zero sizes, as in fresh settings, skip restoring the bounds; the maximized state
            // below is still applied.
            if (windowPersistanceSettings.Height > 0 &&
                windowPersistanceSettings.Width > 0)
            {
                Rect rectangles =
                    new(
                        SystemParameters.VirtualScreenLeft,
                        SystemParameters.VirtualScreenTop,
                        SystemParameters.VirtualScreenWidth,
                        SystemParameters
                            .VirtualScreenHeight);
                // Clips the saved rectangle to the virtual screen: with a 1920x1080 screen at 0,0
                // and saved bounds 1800,100,400,300, the result is 1800,100,120,300. With no
                // overlap the result is Rect.Empty, whose negative-infinity size fails the 50-unit
                // check.
                rectangles.Intersect(
                    new Rect(
                        windowPersistanceSettings
                            .Left,
                        windowPersistanceSettings
                            .Top,
                        windowPersistanceSettings
                            .Width,
                        windowPersistanceSettings
                            .Height));
                if (rectangles is
                    {
                        Width: > 50,
                        Height: > 50
                    })
                {
                    window.Left =
                        rectangles
                            .Left;
                    window.Top =
                        rectangles.Top;
                    window
                            .Width =
                        rectangles
                            .Width;
                    window
                            .Height =
                        rectangles
                            .Height;
                }
            }

            // Only Maximized is restored; a saved Minimized state leaves the window in its current
            // state.
            if (windowPersistanceSettings.State ==
                WindowState.Maximized)
            {
                window.WindowState =
                    windowPersistanceSettings.State;
            }
        }
    }
}
