// Stand-in for the browser engine's page elements and click events: an element that a click
// reaches, and the link element with its address and target.
using System;

namespace SynoVan.MozNet
{
    public class MozElement
    {
        // The element as a link, or null for an element that isn't one.
        public MozAnchorElement AsAnchorElement()
        {
            return this as MozAnchorElement;
        }
    }

    public class MozAnchorElement : MozElement
    {
        public string Href { get; set; }
        public string Target { get; set; }
    }

    public delegate void MozDomEventHandler(object sender, MozDomEventArgs e);

    public class MozDomEventArgs : EventArgs
    {
        public MozDomEventArgs(MozElement target)
        {
            Target = target;
        }

        public MozElement Target { get; private set; }
        public bool Handled { get; set; }
    }
}
