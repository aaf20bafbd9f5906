/*
 * Extension methods that attach a presenter to a control for a port manager, a communication owner
 * or a timing decoder.
 */
using System.Windows;
using System.Windows.Controls;

internal static class ContentHostExtensions
{
    public static void BindPortsContentView(this PortConnectionManager manager, ContentControl control)
    {
        // The presenter is not stored here; the call only constructs it.
        new PortStatusPresenter(manager, control);
    }

    public static void BindCommunicationOwnerContentView(this CommunicationOwner owner, ContentControl control)
    {
        new CommunicationOwnerPresenter(owner, control);
    }
}

internal static class TimingViewExtensions
{
    public static void BindTimingControl(this evdaro.Communication.Timing.Timing timing, Control control)
    {
        new TimingPresenter(timing, control);
    }
}
