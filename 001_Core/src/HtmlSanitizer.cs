/*
 * Turns an HTML string into an XHTML XDocument. It first decodes entities, then parses the text
 * with HtmlAgilityPack set to write XML. It walks the node tree, dropping comments, renaming
 * elements with invalid names to "x" and removing attributes with invalid names. The saved XML is
 * parsed again, unwrapped from its outer root, and the XHTML namespace is put on every element
 * that has none.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using HtmlAgilityPack;

namespace Core
{
    public static class HtmlSanitizer
    {
        public static XDocument Sanitize(string input)
        {
            // Not valid XHTML, can encounter in some articles
            input = input.Replace(@"xmlns=""""", "");

            var doc = new HtmlDocument();

            doc.OptionOutputAsXml = true;
            // Entity references are turned into plain characters before parsing.
            input = HtmlEntity.DeEntitize(input);
            doc.LoadHtml(input);

            SanitizeNode(doc.DocumentNode);

            XDocument output;
            using (var writer = new StringWriter())
            {
                doc.Save(writer);
                output = XDocument.Parse(writer.ToString(), LoadOptions.PreserveWhitespace);
            }

            // The outer root must hold exactly one child element. Single() throws if it holds none
            // or several.
            output.Root.ReplaceWith(output.Root.Elements().Single());

            AddDefaultNamespace(output.Root, (XNamespace)"http://www.w3.org/1999/xhtml");

            return output;
        }

        static void AddDefaultNamespace(XElement element, XNamespace xmlns)
        {
            // Elements that already have a namespace keep it, but their children are still
            // visited.
            if (element.Name.NamespaceName == string.Empty)
            {
                element.Name = xmlns + element.Name.LocalName;
            }

            foreach (XElement childElement in element.Elements())
            {
                AddDefaultNamespace(childElement, xmlns);
            }
        }

        static void SanitizeChildren(HtmlNode parentNode)
        {
            // The loop walks backwards because SanitizeNode may remove the current child. Removing
            // it this way leaves the indexes still to be visited unchanged.
            for (int i = parentNode.ChildNodes.Count - 1; i >= 0; i--)
            {
                SanitizeNode(parentNode.ChildNodes[i]);
            }
        }

        static void SanitizeNode(HtmlNode node)
        {
            if (node.NodeType == HtmlNodeType.Comment)
            {
                node.ParentNode.RemoveChild(node);
                return;
            }

            if (node.NodeType == HtmlNodeType.Element)
            {
                if (!validName.IsMatch(node.Name))
                {
                    node.Name = "x"; // 'x' has been traditionally used as a unknown element in XML, e.g. SVG
                }

                if (node.HasAttributes)
                {
                    // Attributes are also walked backwards, so removing one does not skip the
                    // next.
                    for (int i = node.Attributes.Count - 1; i >= 0; i--)
                    {
                        var attribute = node.Attributes[i];
                        if (!validName.IsMatch(attribute.Name))
                        {
                            node.Attributes.Remove(attribute);
                        }
                    }
                }
            }

            if (node.HasChildNodes)
            {
                SanitizeChildren(node);
            }
        }

        private static Regex validName = new Regex(@"^[a-z][a-z0-9\.\-_:]*$", RegexOptions.IgnoreCase);
    }
}
