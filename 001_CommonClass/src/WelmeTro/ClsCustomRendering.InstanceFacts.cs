/*
 * Reads an XBRL instance document and turns each fact into a ClsContextRef record. The record
 * holds the dates and dimension domains taken from the contextRef attribute, plus the unit,
 * decimals, value, id and a hash code looked up by element name. The outer catch logs any failure
 * and returns null instead of a list, so callers must check for null.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace WelmeTro
{
    public partial class ClsCustomRendering
    {
        public List<ClsContextRef> FunPubXBRLRendererProcessar(string StrInstancePath)
        {
            try
            {
                XDocument LoadedXml = null;
                try
                {
                    // If the file is missing, the inner catch only logs the error and LoadedXml
                    // stays null, so the query below throws and the outer catch returns null.
                    LoadedXml = XDocument.Load(StrInstancePath);
                }
                catch (FileNotFoundException ex)
                {
                    logger.Error(ex, "Error while loading instance file. Instance file: {name}", StrInstancePath);
                }

                // Only direct children of the root element that carry a contextRef attribute count
                // as facts; deeper elements are ignored.
                var ElementData = from p in LoadedXml.Elements().Elements() where (p.Attribute("contextRef") != null) select p;
                List<ClsContextRef> LstContextRef = new List<ClsContextRef>();
                string[] StrData = null;
                foreach (var element in ElementData)
                {
                    List<ClsDimDom> LstDimDom = new List<ClsDimDom>();
                    ClsContextRef objPubClsContextRef = new ClsContextRef();

                    // The contextRef is read as underscore-separated parts, for example
                    // "fromto_A_B_X" gives "fromto", "A", "B", "X".
                    StrData = element.Attribute("contextRef").Value.Split('_');
                    #region Converting Context Data

                    // With the "asof" prefix, part 1 is the only date and every later part is a
                    // domain. A contextRef with neither prefix keeps no dates and an empty
                    // dimension list.
                    if (StrData[0] == "asof")
                    {
                        objPubClsContextRef.PropPubStrToDate = StrData[1];
                        for (int segmentIndex = 2; segmentIndex < StrData.Length; segmentIndex++)
                        {
                            // Any part containing the "OOOOOOOO" marker is skipped and adds no
                            // ClsDimDom.
                            if (!(StrData[segmentIndex].Contains("OOOOOOOO")))
                                LstDimDom.Add(new ClsDimDom()
                                {
                                    PropPubStrDimension = "",
                                    PropPubStrDimensionHashCode = 0,
                                    PropPubStrDomain = StrData[segmentIndex],
                                    PropPubStrDomainMember = ""
                                });
                        }
                    }
                    else if (StrData[0] == "fromto")
                    {
                        // Part 1 is stored as the to-date and part 2 as the from-date, so
                        // "fromto_A_B_X" gives ToDate "A", FromDate "B" and one domain "X".
                        objPubClsContextRef.PropPubStrToDate = StrData[1];
                        objPubClsContextRef.PropPubStrFromDate = StrData[2];
                        for (int segmentIndex = 3; segmentIndex < StrData.Length; segmentIndex++)//because first 3 character of contexref are asof ,from ,to
                        {
                            if (!(element.Attribute("contextRef").Value.Split('_')[segmentIndex].Contains("OOOOOOOO")))
                                LstDimDom.Add(new ClsDimDom()
                                {
                                    PropPubStrDimension = "",
                                    PropPubStrDimensionHashCode = 0,
                                    PropPubStrDomain = element.Attribute("contextRef").Value.Split('_')[segmentIndex],
                                    PropPubStrDomainMember = ""
                                });
                        }
                    }
                    #endregion


                    objPubClsContextRef.PropPubUnit = element.Attribute("unitRef") != null ? element.Attribute("unitRef").Value : "";
                    objPubClsContextRef.PropPubDecimals = element.Attribute("decimals") != null ? element.Attribute("decimals").Value : "";
                    objPubClsContextRef.PropPubStrPrimaryElement = element.Name.LocalName;

                    ushort elementHashCode = 0;
                    // An element name missing from PubPropDictionary makes TryGetValue set the
                    // hash code to 0.
                    PubPropDictionary.TryGetValue(element.Name.LocalName, out elementHashCode);
                    objPubClsContextRef.PropPubStrPrimaryElementHashCode = elementHashCode;

                    objPubClsContextRef.PropPubStrContextRef = element.Attribute("contextRef").Value;
                    objPubClsContextRef.PropPubStrValue = element.Value;
                    // A missing id attribute gives null here, while a missing unitRef or decimals
                    // gives an empty string.
                    objPubClsContextRef.PropPubStrFootNoteId = element.Attribute("id") != null ? element.Attribute("id").Value : null;
                    objPubClsContextRef.PropPubLstDimDom = LstDimDom;

                    LstContextRef.Add(objPubClsContextRef);
                }
                return LstContextRef;
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Error in FunPubXBRLRendererProcessar() method.");
                return null;
            }
        }

    }
}
