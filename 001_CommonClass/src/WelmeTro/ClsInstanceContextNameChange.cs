using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace WelmeTro
{
    public class ClsInstanceContextNameChange
    {
        /// <summary>
        /// Renames context ids to Ctx_1, Ctx_2 and so on in document order, then writes to InsPath
        /// + InsFileNew; the two parts are joined with no separator.
        /// </summary>
        public void ChangeContextName(string InsPath, string InsNameOrg, string InsFileNew, out bool isSuccess)
        {
            isSuccess = false;
            try
            {
                string text = string.Empty;
                List<string> list = new List<string>();
                string empty = string.Empty;
                string path = InsPath + InsNameOrg;
                string path2 = InsPath + InsFileNew;
                int num = 0;
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(path);
                // Only elements written with the exact "xbrli" prefix are matched.
                XmlNodeList elementsByTagName = xmlDocument.GetElementsByTagName("xbrli:context");
                // Replacement works on the raw text, so every quoted occurrence of the id anywhere
                // in the file changes, not only contextRef attributes.
                empty = File.ReadAllText(path);
                foreach (XmlNode item in elementsByTagName)
                {
                    string text2 = string.Empty;
                    num++;
                    text2 = "'Ctx_" + num + "'";
                    if (item.Attributes["id"] != null)
                    {
                        text = Convert.ToString(item.Attributes["id"].Value);
                    }
                    list.Add(text);
                    // The single-quoted form is tried first, and the new name is always
                    // single-quoted: "c1" becomes 'Ctx_1'.
                    if (empty.Contains("'" + text + "'"))
                    {
                        empty = empty.Replace("'" + text + "'", text2);
                    }
                    else if (empty.Contains("\"" + text + "\""))
                    {
                        empty = empty.Replace("\"" + text + "\"", text2);
                    }
                }
                if (File.Exists(path2))
                {
                    File.Delete(path2);
                    File.WriteAllText(path2, empty);
                    isSuccess = true;
                }
                else
                {
                    File.WriteAllText(path2, empty);
                    isSuccess = true;
                }
            }
            catch (Exception ex)
            {
                // isSuccess stays false whenever an exception leaves the method.
                isSuccess = false;
                throw ex;
            }
        }
    }
}
