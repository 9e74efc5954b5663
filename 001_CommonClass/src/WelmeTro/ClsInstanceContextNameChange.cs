/*
 * Renames the contexts found under the tag name xbrli:context to Ctx_1, Ctx_2 and so on, in
 * document order. The XML is parsed only to collect context ids. The renaming itself is plain text
 * replacement on the raw file, so the rest of the file keeps its layout. The result is written to
 * a second file in the same folder. isSuccess becomes true only after that write succeeds; any
 * exception sets it false and is rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace WelmeTro
{
    public class ClsInstanceContextNameChange
    {
        public void ChangeContextName(string InsPath, string InsNameOrg, string InsFileNew, out bool isSuccess)
        {
            isSuccess = false;
            try
            {
                string contextId = string.Empty;
                List<string> contextIds = new List<string>();
                string instanceText = string.Empty;
                // The folder and file names are joined by plain concatenation, so InsPath must end
                // with its own separator.
                string originalPath = InsPath + InsNameOrg;
                string newPath = InsPath + InsFileNew;
                int contextNumber = 0;
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(originalPath);
                XmlNodeList contextNodes = xmlDocument.GetElementsByTagName("xbrli:context");
                instanceText = File.ReadAllText(originalPath);
                foreach (XmlNode contextNode in contextNodes)
                {
                    string newContextName = string.Empty;
                    contextNumber++;
                    // The new name carries single quotes, so a double-quoted id such as "C1"
                    // becomes 'Ctx_1'.
                    newContextName = "'Ctx_" + contextNumber + "'";
                    if (contextNode.Attributes["id"] != null)
                    {
                        contextId = contextNode.Attributes["id"].Value;
                    }
                    contextIds.Add(contextId);
                    // Replace changes every quoted occurrence of the id, both the context's own id
                    // attribute and each contextRef pointing to it; single quotes are tried first,
                    // and double quotes only if none are found.
                    if (instanceText.Contains("'" + contextId + "'"))
                    {
                        instanceText = instanceText.Replace("'" + contextId + "'", newContextName);
                    }
                    else if (instanceText.Contains("\"" + contextId + "\""))
                    {
                        instanceText = instanceText.Replace("\"" + contextId + "\"", newContextName);
                    }
                }
                if (File.Exists(newPath))
                {
                    File.Delete(newPath);
                    File.WriteAllText(newPath, instanceText);
                    isSuccess = true;
                }
                else
                {
                    File.WriteAllText(newPath, instanceText);
                    isSuccess = true;
                }
            }
            catch (Exception ex)
            {
                isSuccess = false;
                throw ex;
            }
        }
    }
}
