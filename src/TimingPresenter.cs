/*
 * Stores a Timing source and its control for a TimingPresenterBase subclass, and keeps the
 * control's original string content as a prefix that defaults to empty.
 */
using System.Windows.Controls;
using evdaro.Communication.Timing;

internal class TimingPresenter : TimingPresenterBase
{
    private readonly Timing context;
    private readonly Control element;
    private string prefix;

    public TimingPresenter(Timing context, Control element):
        base(context, element)
    {
        this.context = context;
        this.element = element;
        prefix = (element as ContentControl)?.Content as string ?? string.Empty;
    }
}
