// Stand-in for Windows' Windows.Data.Xml.Dom (WinRT, Windows only), over System.Xml: only the
// members that the toast library calls.
using System;

namespace Windows.Data.Xml.Dom
{
    public interface IXmlNode
    {
        IXmlNode AppendChild(IXmlNode newChild);
    }

    public sealed class XmlDocument
    {
        internal readonly System.Xml.XmlDocument Document = new System.Xml.XmlDocument();

        public XmlNodeList GetElementsByTagName(string tagName)
        {
            return new XmlNodeList(Document.GetElementsByTagName(tagName));
        }

        public XmlText CreateTextNode(string data)
        {
            return new XmlText(Document.CreateTextNode(data));
        }

        public string GetXml()
        {
            return Document.OuterXml;
        }
    }

    public sealed class XmlNodeList
    {
        private readonly System.Xml.XmlNodeList nodes;

        internal XmlNodeList(System.Xml.XmlNodeList nodes)
        {
            this.nodes = nodes;
        }

        /// <summary>
        /// Each non-element node fails the cast in this stub, unlike WinRT, which returns it.
        /// </summary>
        public IXmlNode this[int index] => new XmlElement((System.Xml.XmlElement)nodes[index]);
    }

    public sealed class XmlElement : IXmlNode
    {
        private readonly System.Xml.XmlElement element;

        internal XmlElement(System.Xml.XmlElement element)
        {
            this.element = element;
        }

        public IXmlNode AppendChild(IXmlNode newChild)
        {
            // Only text nodes can be appended in this stub, and any other child fails the cast,
            // unlike WinRT, which accepts any IXmlNode.
            element.AppendChild(((XmlText)newChild).Node);
            return newChild;
        }

        public void SetAttribute(string attributeName, string attributeValue)
        {
            element.SetAttribute(attributeName, attributeValue);
        }
    }

    public sealed class XmlText : IXmlNode
    {
        internal readonly System.Xml.XmlText Node;

        internal XmlText(System.Xml.XmlText node)
        {
            Node = node;
        }

        public IXmlNode AppendChild(IXmlNode newChild)
        {
            throw new InvalidOperationException("A text node has no children.");
        }
    }
}
