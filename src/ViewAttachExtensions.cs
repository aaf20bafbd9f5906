/*
 * Attaches views to a connection manager, a communication object and a backup handler; each method
 * only constructs the matching presenter from the model and the element and keeps no reference to
 * it.
 */
using System.Windows;

internal static class ViewAttachExtensions
{
    public static void BindConnectionManagerView(this ConnectionManager manager, System.Windows.FrameworkElement control)
    {
        new ConnectionMenuPresenter(manager, control);
    }

    public static void BindCommunicationView(this evdaro.Communication.Communication communication, System.Windows.FrameworkElement control)
    {
        new TimingPresenterBase(communication, control);
    }

    public static void BindMainBackupView(this MainBackupHandler handler, System.Windows.FrameworkElement control)
    {
        new BackupPresenter(handler, control);
    }
}
