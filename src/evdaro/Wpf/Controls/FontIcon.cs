/*
 * Draws a Glyph string as text in a TextBlock that FontIconBase places in its frame. The base
 * creates the frame lazily and calls SetupInternalLayout once, which copies the current font,
 * size, style, weight and glyph. After that, each property's change callback pushes the new value
 * straight to the TextBlock; before that, the callbacks do nothing. Foreground is left to normal
 * inheritance unless the base reports HasLocalForegroundColor, in which case the TextBlock takes
 * ForegroundInternal, the brush bound to the visual parent's foreground.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace evdaro.Wpf.Controls
{
    
    class FontIcon : FontIconBase
    {
        /// <summary>
        /// Null until the base first builds its frame through measuring, arranging or visual child
        /// lookup; every callback checks for that.
        /// </summary>
        private TextBlock textBlock;

        /// <summary>
        /// Defaults to the Segoe MDL2 Assets icon font. Unlike TextElement's font properties, these
        /// are registered on FontIcon alone without the Inherits option, so they are not inherited
        /// from containing elements.
        /// </summary>
        public static readonly DependencyProperty FontFamilyProperty =
            DependencyProperty.Register("FontFamily", typeof(FontFamily), typeof(FontIcon),
                new FrameworkPropertyMetadata(new FontFamily("Segoe MDL2 Assets"), OnFontFamilyChanged));

        /// <summary>
        /// Gets or sets the font family of the font icon. This is a dependency property.
        /// </summary>
        [Localizability(LocalizationCategory.Font)]
        [Bindable(true), Category("Appearance")]
        public FontFamily FontFamily
        {
            get { return (FontFamily)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }

        private static void OnFontFamilyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FontIcon icon = (FontIcon)obj;
            if (icon.textBlock != null)
                icon.textBlock.FontFamily = (FontFamily)args.NewValue;
        }

        public static readonly DependencyProperty FontSizeProperty =
            DependencyProperty.Register("FontSize", typeof(double), typeof(FontIcon),
                new FrameworkPropertyMetadata(12.0, OnFontSizeChanged));

        /// <summary> 
        /// Gets or sets the font size of the font icon. This is a dependency property. 
        /// </summary> 
        [TypeConverter(typeof(FontSizeConverter))]
        [Localizability(LocalizationCategory.None)]
        [Bindable(true), Category("Appearance")]
        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        private static void OnFontSizeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FontIcon icon = (FontIcon)obj;
            if (icon.textBlock != null)
                icon.textBlock.FontSize = (double)args.NewValue;
        }

        public static readonly DependencyProperty FontStyleProperty =
         DependencyProperty.Register("FontStyle", typeof(FontStyle), typeof(FontIcon),
                      new FrameworkPropertyMetadata(FontStyles.Normal, OnFontStyleChanged));

        /// <summary> 
        /// Gets or sets the font style of the font icon.  This is a dependency property. 
        /// </summary> 
        [Bindable(true), Category("Appearance")]
        public FontStyle FontStyle
        {
            get { return (FontStyle)GetValue(FontStyleProperty); }
            set { SetValue(FontStyleProperty, value); }
        }

        private static void OnFontStyleChanged(DependencyObject obj,
                                               DependencyPropertyChangedEventArgs args)
        {
            FontIcon icon = (FontIcon)obj;

            if (icon.textBlock != null)
                icon.textBlock.FontStyle = (FontStyle)args.NewValue;
        }

        public static readonly DependencyProperty FontWeightProperty =
                 DependencyProperty.Register("FontWeight", typeof(FontWeight), typeof(FontIcon),
                              new FrameworkPropertyMetadata(FontWeights.Normal, OnFontWeightChanged));

        /// <summary> 
        /// Gets or sets the font weight of the font icon.  This is a dependency property. 
        /// </summary> 
        [Bindable(true), Category("Appearance")]
        public FontWeight FontWeight
        {
            get { return (FontWeight)GetValue(FontWeightProperty); }
            set { SetValue(FontWeightProperty, value); }
        }

        /// <summary> 
        /// Handles changes to the FontWeight property. 
        /// </summary> 
        private static void OnFontWeightChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FontIcon icon = (FontIcon)obj;

            if (icon.textBlock != null)
                icon.textBlock.FontWeight = (FontWeight)args.NewValue;
        }

        public static readonly DependencyProperty GlyphProperty =
            DependencyProperty.Register("Glyph", typeof(string), typeof(FontIcon),
                new FrameworkPropertyMetadata(String.Empty, OnGlyphChanged));

        /// <summary> 
        /// Gets or sets the glyph of the font icon. This is a dependency property. 
        /// </summary> 
        public string Glyph
        {
            get { return (string)GetValue(GlyphProperty); }
            set { SetValue(GlyphProperty, value); }
        }

        /// <summary>
        /// Glyph defaults to an empty string, so a new icon draws no text until Glyph is set.
        /// </summary>
        private static void OnGlyphChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FontIcon icon = (FontIcon)obj;

            if (icon.textBlock != null)
                icon.textBlock.Text = (string)args.NewValue;
        }

        private protected override void SetupInternalLayout()
        {
            TextBlock tb = new TextBlock();
            // A local null Style keeps any implicit TextBlock style in the resources from
            // restyling the glyph.
            tb.Style = null;
            // Stretched horizontally with centered text, and centered vertically, so the glyph
            // sits in the middle of whatever size the base frame is arranged to.
            tb.HorizontalAlignment = HorizontalAlignment.Stretch;
            tb.VerticalAlignment= VerticalAlignment.Center;
            tb.TextAlignment = TextAlignment.Center;
            tb.FontFamily = this.FontFamily;
            tb.FontSize = this.FontSize;
            tb.FontStyle = this.FontStyle;
            tb.FontWeight = this.FontWeight;
            tb.Text = this.Glyph;

            // A local brush is set only in the local-foreground mode; otherwise the TextBlock
            // inherits Foreground from the element tree like any text.
            if (this.HasLocalForegroundColor)
                tb.Foreground = this.ForegroundInternal;

            // Added through the base's panel property, which re-enters EnsureBaseFrame; the frame
            // field is already assigned by then, so no second Grid is built.
            this.panel.Add(tb);
            this.textBlock = tb;
        }

        /// <summary>
        /// Called by the base whenever HasLocalForegroundColor flips; clearing the local value lets
        /// inheritance take over again instead of keeping the last parent brush.
        /// </summary>
        private protected override void OnForegroundColorChanged()
        {
            if (this.textBlock == null)
                return;

            if (this.HasLocalForegroundColor)
                this.textBlock.Foreground = this.ForegroundInternal;
            else
                this.textBlock.ClearValue(TextBlock.ForegroundProperty);
        }

        /// <summary>
        /// Runs when the binding on ForegroundInternal delivers a new brush, for example when the
        /// visual parent's foreground changes. The brush is applied only while the local-foreground
        /// mode is on, since otherwise inheritance already covers it.
        /// </summary>
        private protected override void OnThemeForegroundChanged(DependencyPropertyChangedEventArgs args)
        {
            if (this.HasLocalForegroundColor && this.textBlock != null)
                this.textBlock.Foreground = (Brush)args.NewValue;
        }
    }
}
