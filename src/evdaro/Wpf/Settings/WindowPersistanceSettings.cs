/*
 * Serializable holder of window bounds and state; persistence starts enabled, and the zero bounds
 * of a new instance make restoring skip size and position.
 */
using System;
using System.Windows;

namespace evdaro.Wpf.Settings;

[Serializable]
public class WindowPersistanceSettings
{
    public WindowPersistanceSettings()
    {
        PositionPersistanceEnabled = true;
    }

    public bool PositionPersistanceEnabled { get; set; }
    public int Left { get; set; }
    public int Top { get; set; }
    public int Width { get; set; }
    public int Height { get; set; }

    public WindowState State { get; set; }
}
