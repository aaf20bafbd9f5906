using System.Windows;
using System.Windows.Controls;

internal static class ContentAttachExtensions
{
    /// <summary>
    /// The presenter is created for its constructor's work; no reference is kept.
    /// </summary>
    public static void BindHqContentView(this DisplayBase module, ContentControl base_)
    {
        new TimingPresenterBase(module, base_);
    }
}
