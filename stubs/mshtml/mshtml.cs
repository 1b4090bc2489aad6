// Stand-in for Internet Explorer's MSHTML interop assembly (Microsoft.mshtml), which is not served:
// only the DOM types and members MainForm names, so the article pane's code builds. The engine
// behind them is Internet Explorer's and is not rebuilt; nothing here implements them.
using System.Collections;

namespace mshtml
{
    public interface IHTMLDOMNode
    {
        int nodeType { get; }
        object nodeValue { get; set; }
        string nodeName { get; }
        IHTMLDOMNode parentNode { get; }
        object childNodes { get; }
        IHTMLDOMNode insertBefore(IHTMLDOMNode newChild, object refChild);
        IHTMLDOMNode removeChild(IHTMLDOMNode oldChild);
        IHTMLDOMNode appendChild(IHTMLDOMNode newChild);
    }

    public interface IHTMLDOMChildrenCollection : IEnumerable
    {
        int length { get; }
    }

    public interface IHTMLStyle
    {
        object color { get; set; }
        object backgroundColor { get; set; }
    }

    public interface IHTMLElement
    {
        string id { get; set; }
        IHTMLStyle style { get; }
        void setAttribute(string strAttributeName, object AttributeValue, int lFlags);
    }

    public interface HTMLDocument
    {
        IHTMLDOMNode createTextNode(string text);
        IHTMLElement createElement(string eTag);
    }
}
