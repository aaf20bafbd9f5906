/*
 * Contract for a panel with a title and an icon that can be activated and deactivated.
 */
using System.Windows.Media;

internal interface DockablePanel
{
    string Title { get; }
    ImageSource Icon { get; }

    void Activate();
    void Deactivate();
}
