// Stand-in for the maker's shared library: a line of text that is one link, opened in the
// default browser.
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Daybreak.Gooey
{
    public class LinkBlock : TextBlock
    {
        string _uri;

        public Hyperlink Link { get; }

        public LinkBlock()
        {
            Link = new Hyperlink();
            Link.Click += (s, a) =>
            {
                if (_uri != null)
                {
                    Process.Start(_uri);
                }
            };
            Inlines.Add(Link);
        }

        public LinkBlock(string text, string uri) : this()
        {
            UpdateLink(text, uri);
        }

        public void UpdateLink(string text, string uri)
        {
            _uri = uri;
            Link.Inlines.Clear();
            Link.Inlines.Add(new Run(text));
        }
    }
}
