using System.Windows;
using System.Windows.Controls;

internal static class ContentHostExtensions
{
    /// <summary>
    /// The presenter is created for its constructor's work; no reference is kept.
    /// </summary>
    public static void BindFpContentView(this PortConnectionManager module, ContentControl base_)
    {
        new PortStatusPresenter(module, base_);
    }

    public static void BindFfContentView(this CommunicationOwner module, ContentControl base_)
    {
        new CommunicationOwnerPresenter(module, base_);
    }
}

internal static class TimingViewExtensions
{
    /// <summary>
    /// Same pattern for a timing module hosted in any Control.
    /// </summary>
    public static void BindTimingControl(this evdaro.Communication.Timing.Timing module, Control base_)
    {
        new TimingPresenter(module, base_);
    }
}
