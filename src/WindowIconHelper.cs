/*
 * Calls WindowHelper.SetOwner on the window, then copies the parent's icon to it.
 */
using System.Windows;

class WindowIconHelper
{
    public static void CopyWindowIcon(Window window, Window parent)
    {
        WindowHelper.SetOwner(window);
        window.Icon = parent.Icon;
    }
}
