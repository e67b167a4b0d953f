/*
 * Reads a part's XML config into one attribute dictionary for each child element of the root, and
 * remembers the folder the part's images come from.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace GarneLix.Data
{
    /// <summary>
    /// 立绘部件的配置（Format/show/images/部件/Config.xml）：根节点下每个元素的属性一组。
    /// </summary>
    public class DShow
    {
        public List<Dictionary<string, string>> items = new List<Dictionary<string, string>>();
        public string path = "";

        /// <summary>
        /// A missing config file leaves the list empty.
        /// </summary>
        public void read(string configFile, string path)
        {
            this.path = path;
            items.Clear();
            if (!File.Exists(configFile))
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            // A malformed file makes Load throw, and the exception is not caught here.
            doc.Load(configFile);
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                // Text, comment and other non-element nodes have null Attributes and are skipped;
                // an element with no attributes still adds an empty dictionary.
                if (node.Attributes == null)
                {
                    continue;
                }
                Dictionary<string, string> item = new Dictionary<string, string>();
                foreach (XmlAttribute a in node.Attributes)
                {
                    item[a.Name] = a.Value;
                }
                items.Add(item);
            }
        }
    }
}
