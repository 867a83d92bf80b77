/*
 * The wizard's own controls: the text button every screen hands to the button row, the title and
 * body text of a screen, and the drop-down with an icon used for the language and folder pickers.
 * The body turns each [text](n) token of its text into a link to its n-th target.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Daybreak.Gooey;

namespace Dawn.Gooey
{
    /// <summary>
    /// A button labelled by Text; primary buttons are white with black text, secondary ones grey
    /// with white text.
    /// </summary>
    public class SleekTextButton : Button
    {
        bool _isPrimary = true;

        public string Text
        {
            get => Content as string;
            set => Content = value;
        }

        public bool IsPrimary
        {
            get => _isPrimary;
            set
            {
                _isPrimary = value;
                Background = value ? Brushes.White : new SolidColorBrush(Color.FromRgb(0x44, 0x47, 0x4C));
                Foreground = value ? Brushes.Black : Brushes.White;
            }
        }

        public SleekTextButton()
        {
            FontFamily = Daybreak.Gooey.Assets.RegularFontFamily;
            FontSize = 14.0;
            MinWidth = 96.0;
            Padding = new Thickness(24.0, 8.0, 24.0, 8.0);
            Margin = new Thickness(12.0, 0.0, 0.0, 0.0);
            BorderThickness = new Thickness(0.0);
            IsPrimary = true;
        }
    }

    public class TitleTextBlock : TextBlock
    {
        public TitleTextBlock()
        {
            FontFamily = Daybreak.Gooey.Assets.RegularFontFamily;
            FontSize = 32.0;
            Foreground = Brushes.White;
            TextWrapping = TextWrapping.Wrap;
            Margin = new Thickness(0.0, 0.0, 0.0, 16.0);
        }

        public TitleTextBlock(string text) : this()
        {
            Text = text;
        }
    }

    public class BodyTextBlock : TextBlock
    {
        static readonly Regex LinkToken = new Regex(@"\[([^\]]*)\]\((\d+)\)");

        readonly Uri[] _uris;
        string _text;

        /// <summary>
        /// Setting the text rebuilds the inlines: [text](n) becomes a link to target n (plain text
        /// when there is no such target) and a line feed a line break.
        /// </summary>
        public new string Text
        {
            get => _text;
            set
            {
                _text = value;
                Inlines.Clear();
                if (value == null)
                {
                    return;
                }

                var start = 0;
                foreach (Match match in LinkToken.Matches(value))
                {
                    AddLines(value.Substring(start, match.Index - start));
                    var n = int.Parse(match.Groups[2].Value);
                    var uri = _uris != null && n < _uris.Length ? _uris[n] : null;
                    if (uri == null)
                    {
                        AddLines(match.Groups[1].Value);
                    }
                    else
                    {
                        var link = new Hyperlink(new Run(match.Groups[1].Value)) { Foreground = Brushes.White };
                        link.Click += (s, a) => Process.Start(uri.AbsoluteUri);
                        Inlines.Add(link);
                    }
                    start = match.Index + match.Length;
                }
                AddLines(value.Substring(start));
            }
        }

        public BodyTextBlock()
        {
            Style = Assets.StatusTextStyle();
        }

        /// <summary>
        /// uris may be null when the text has no links.
        /// </summary>
        public BodyTextBlock(string text, params Uri[] uris) : this()
        {
            _uris = uris;
            Text = text;
        }

        void AddLines(string text)
        {
            var lines = text.Split('\n');
            for (var i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                {
                    Inlines.Add(new LineBreak());
                }
                if (lines[i].Length > 0)
                {
                    Inlines.Add(new Run(lines[i]));
                }
            }
        }
    }

    /// <summary>
    /// A drop-down of strings, each shown after the icon.
    /// </summary>
    public class DawnComboBox : ComboBox
    {
        public List<string> Source
        {
            get => ItemsSource as List<string>;
            set => ItemsSource = value;
        }

        public DawnComboBox(Uri icon)
        {
            FontFamily = Daybreak.Gooey.Assets.RegularFontFamily;
            FontSize = 14.0;

            var image = new FrameworkElementFactory(typeof(Image));
            image.SetValue(Image.SourceProperty, new BitmapImage(icon));
            image.SetValue(Image.StretchProperty, Stretch.None);
            image.SetValue(FrameworkElement.MarginProperty, new Thickness(0.0, 0.0, 8.0, 0.0));
            var text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new Binding());
            var row = new FrameworkElementFactory(typeof(StackPanel));
            row.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            row.AppendChild(image);
            row.AppendChild(text);
            ItemTemplate = new DataTemplate { VisualTree = row };
        }
    }
}
