using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;


/// <summary>
/// Hosts a single Grid as its only visual child, and derived classes fill it in
/// SetupInternalLayout. It also decides whether the foreground comes through normal inheritance or
/// through a binding to the visual parent's foreground.
/// </summary>
internal abstract class FontIconBase : FrameworkElement
{
    /// <summary>
    /// Shares TextElement.Foreground with Inherits, so a Foreground set on an ancestor flows into
    /// this property.
    /// </summary>
    public static readonly DependencyProperty ForegroundColorProperty =
       TextElement.ForegroundProperty.AddOwner(typeof(FontIconBase),
           new FrameworkPropertyMetadata(SystemColors.ControlTextBrush,
               FrameworkPropertyMetadataOptions.Inherits, OnForegroundColorChanged));
    /// <summary> 
    /// Gets or sets the foreground color of the font icon. This is a dependency property. 
    /// </summary> 
    [Bindable(true), Category("Appearance")]
    public Brush ForegroundColor
    {
        get { return (Brush)GetValue(ForegroundColorProperty); }
        set { SetValue(ForegroundColorProperty, value); }
    }

    private static readonly DependencyProperty ForegroundInternalProperty =
    DependencyProperty.Register("ForegroundInternal", typeof(Brush), typeof(FontIconBase),
      new PropertyMetadata(null,
      new PropertyChangedCallback(OnForegroundInternalPropertyChanged)));
    private protected Brush ForegroundInternal
    {
        get { return (Brush)GetValue(ForegroundInternalProperty); }
        set { SetValue(ForegroundInternalProperty, value); }
    }

    private bool isForegroundInherited = true;

    private protected FontIconBase()
    {
    }

    private bool hasLocalForegroundColor;
    private protected bool HasLocalForegroundColor
    {
        get { return hasLocalForegroundColor; }
        private set
        {
            if (this.hasLocalForegroundColor != value)
            {
                this.hasLocalForegroundColor = value;

                if (this.hasLocalForegroundColor)

                { // Bind to the parent's foreground 
                    // The binding source is the visual parent at the time of the change;
                    // reparenting reaches here again through OnVisualParentChanged.
                    this.SetBinding(ForegroundInternalProperty,
                      new Binding()
                      {
                          Path = new PropertyPath(TextElement.ForegroundProperty),
                          Source = this.VisualParent
                      });
                }
                else
                {
                    this.ClearValue(ForegroundInternalProperty); // Clear binding 
                }

                // Runs after the binding is set or cleared, so the derived class reads the current
                // ForegroundInternal.
                this.OnForegroundColorChanged();
            }
        }
    }
    /// <summary> 
    /// Protected methods allows derived classes to react when HasLocalForegroundColor changes. 
    /// </summary> 
    private protected virtual void OnForegroundColorChanged() { }

    private static void OnForegroundColorChanged(DependencyObject obj,
    DependencyPropertyChangedEventArgs args)
    {
        FontIconBase fontIcon = (FontIconBase)obj;
        fontIcon.UpdateHasLocalForegroundValue(args);
    }

    private static void OnForegroundInternalPropertyChanged(DependencyObject obj,
      DependencyPropertyChangedEventArgs args)
    {
        var fontIcon = (FontIconBase)obj;
        fontIcon.OnThemeForegroundChanged(args);
    }
    /// <summary> 
    /// Protected methods allows derived classes to handle changes in the theme's default 
    /// foreground color when the user has not specified their own foreground color. 
    /// </summary> 
    private protected virtual void OnThemeForegroundChanged(DependencyPropertyChangedEventArgs args) { }

    /// <summary>
    /// Always one child. GetVisualChild builds the frame on demand, so the count and the returned
    /// child stay in agreement.
    /// </summary>
    protected override int VisualChildrenCount
    {
        get { return 1; }
    }

    /// <summary> 
    /// Overrides Visual.GetVisualChild, and returns a child at the specified index from a collection of child elements. 
    /// </summary> 
    protected override Visual GetVisualChild(int index)
    {
        if (index != 0) throw new ArgumentOutOfRangeException("index");
        this.EnsureBaseFrame();
        return baseFrame;
    }

    /// <summary> 
    /// Overrides FrameworkElement.MeasureOverride, defines the size that the FontIconBase should be. 
    /// </summary> 
    /// <param name="constraint">The available size.</param> 
    /// <returns>The size that the FontIconBase determines it needs.</returns> 
    protected override Size MeasureOverride(Size constraint)
    {
        this.EnsureBaseFrame();
        this.baseFrame.Measure(constraint);
        return this.baseFrame.DesiredSize;
    }


    protected override Size ArrangeOverride(Size arrangeSize)
    {
        this.EnsureBaseFrame();
        this.baseFrame.Arrange(new Rect(new Point(0, 0), arrangeSize));
        return arrangeSize;
    }

    /// <summary> 
    /// Overrides FrameworkElement.OnVisualParentChanged, 
    /// determines if the FontIconBase should use a custom foreground color or a theme-defined color. 
    /// </summary> 
    /// <param name="oldParent">The old parent element.</param> 
    protected override void OnVisualParentChanged(DependencyObject oldParent)
    {
        base.OnVisualParentChanged(oldParent);
        // A new parent can change whether Parent and VisualParent differ, so the foreground source
        // is re-evaluated here.
        this.UpdateHasLocalForegroundValue();
    }

    private protected abstract void SetupInternalLayout();

    private void EnsureBaseFrame()
    {
        // baseFrame is assigned before SetupInternalLayout so that panel access inside it does not
        // build a second frame.
        if (this.baseFrame != null) return;

        Grid frame = new Grid();
        frame.Background = Brushes.Transparent;
        frame.SnapsToDevicePixels = true;
        this.baseFrame = frame;
        this.SetupInternalLayout();

        base.AddVisualChild(this.baseFrame);
    }

    private void UpdateHasLocalForegroundValue()
    {
        // True only when the foreground is default or inherited, both parents are set, and the
        // logical parent differs from the visual parent. In that case the visual parent's
        // foreground is bound explicitly.
        this.HasLocalForegroundColor = this.isForegroundInherited && this.Parent != null && this.VisualParent != null && this.Parent != this.VisualParent;
    }

    private void UpdateHasLocalForegroundValue(DependencyPropertyChangedEventArgs args)
    {
        BaseValueSource source = DependencyPropertyHelper.GetValueSource(this, args.Property).BaseValueSource;
        // BaseValueSource is ordered Unknown, Default, Inherited, then style and local sources. A
        // value set locally gives Local, which is greater than Inherited, so the result is false.
        this.isForegroundInherited = source <= BaseValueSource.Inherited;
        this.UpdateHasLocalForegroundValue();
    }

    #region UI element declarations
    private Grid baseFrame;
    private protected UIElementCollection panel
    {
        get
        {
            this.EnsureBaseFrame();
            return baseFrame.Children;
        }
    }    
    #endregion
}
