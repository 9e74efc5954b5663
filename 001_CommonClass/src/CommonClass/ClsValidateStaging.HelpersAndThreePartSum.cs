/*
 * Holds the state and helpers that the validation methods share, plus one ValType 555 rule. The
 * fields give every method the master-data source setting and a logger. SheetDetail turns a config
 * SheetID into the sheet name written on each Error element, and GetReturnAttributeValue reads a
 * per-form attribute from a returns file. FnAdditionAndSubFor3 follows the same ref-document
 * pattern as the other rules.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Data;
using System.Globalization;
using CommonClass;
using Serilog;

namespace CommonClass
{
    public partial class ClsValidateStaging
    {
        /// <summary>
        /// Read once per instance from appSettings. The master checks compare it exactly with "DB"
        /// and "Excel", so a missing setting or any other spelling turns both checks off.
        /// </summary>
        string MastersSource = System.Configuration.ConfigurationManager.AppSettings["DataSource"];
        private readonly ILogger logger = Log.ForContext<ClsValidateStaging>();

        /// <summary>
        /// Members count up from 1, and RFA_Fraud takes 27, after OutOfDefault. Config SheetID
        /// values are read as these numbers, so inserting or reordering a member changes the name
        /// that every later SheetID maps to.
        /// </summary>
        private enum SheetDetail
        {
            GeneralInformation = 1,
            SignatoryInformation,   //2
            SectionA,   //3
            SectionB,   //4
            SectionCOverSea,    //5
            SectionCDomestic,   //6
            SectionCGlobal, //7
            RegulatoryCapital,  //8
            SectionATotal,  //9
            SectionBTotal,  //10
            SectionCOverSeaTotal,   //11
            SectionCDomesticTotal,  //12
            SectionCGlobalTotal,    //13

            CRILC_GeneralInformation,   //14
            Sec_1_Exp_LargeBorr,    //15
            Sec_2_WriteOff,     //16
            Sec_3_CurrAcc,      //17
            Sec_4_NonCo_op_Borr,    //18
            Sec_1_Exp_LargeBorr_total,  //19
            Sec_2_WriteOff_total,   //20
            Sec_3_CurrAcc_total,    //21
            SignatoryInfo,  //22
            RBI137BEFReport,    //23
            Sheet1, //24
            DefaultBorrowers,   //25
            OutOfDefault,    //26
            RFA_Fraud
        }

        // Sheet name for the messages of a failed rule, which may fail before its SheetID is read.
        private static string GetSheetName(string SheetId)
        {
            // "3" gives "SectionA". Non-numeric text such as "x" is returned unchanged, and a
            // number with no member, such as 99, gives null.
            return int.TryParse(SheetId, out int IntSheetId) ? Enum.GetName(typeof(SheetDetail), IntSheetId) : SheetId;
        }

        // True for a real date written yyyy-mm-dd, as the date rules ask for.
        private static bool IsDate(string Value)
        {
            // The format is exact: a one-digit month or day fails, as does a day past the end of
            // its month. Surrounding spaces also fail, since DateTimeStyles.None allows none.
            return DateTime.TryParseExact(Value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _);
        }

        /// <summary>
        /// Returns the named attribute of the single Return element whose Id equals returnId. It
        /// returns an empty string when the file cannot be read, when the Id matches zero or
        /// several elements, or when the attribute is absent. Failures are logged and not thrown,
        /// so callers only ever see the empty string.
        /// </summary>
        private string GetReturnAttributeValue(string returnFileWithPath, string returnId, string attributeName)
        {
            string attributeValue = string.Empty;
            try
            {
                // 'Load Return Id xml
                var lstReturns = from xele in XDocument.Load(returnFileWithPath).Descendants("Return").AsEnumerable()
                                 where xele.Attribute("Id").Value.Equals(returnId)
                                 select xele;

                if (lstReturns.Count() == 1)
                {
                    var returnEle = lstReturns.First();
                    if (returnEle.Attribute(attributeName) != null)
                    {
                        attributeValue = returnEle.Attribute(attributeName).Value;
                    }
                }
                else
                    logger.Warning("Either zero or more than one entry in returns.xml for returnId={rId}", returnId);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Error while fetching attribute value from file. ReturnFileName={rfname} AttributeName={aname}", returnFileWithPath, attributeName);
            }
            return attributeValue;

        }
        /// <summary>
        /// For each ValType 555 rule, flags rows linked to FieldPID whose FieldName value is below
        /// the sum of the first three '|' separated OtherField values, with an empty cell counting
        /// as 0. For example, 10 against 4, 5 and 2 is reported because 10 &lt; 11, while 11
        /// passes.
        /// </summary>
        public void FnAdditionAndSubFor3(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName = "";
            string FieldPID = "";
            string OtherField = "";
            string PrimaryField = "";
            string ErrMsg = "";
            string[] Field = new string[] { "" };
            string SheetId = "";


            var ValConfig = from q in ObjXDocValConfig.Descendants("Row") where q.Attribute("ValType").Value == "555" && q.Attribute("FormId").Value == FormId.ToString() select q;
            var Staging = ObjXDocStagging.Descendants("Row");
            try
            {

                foreach (var x in ValConfig)
                {
                    FieldName = x.Attribute("FieldName").Value;
                    FieldPID = x.Attribute("FieldPID").Value;
                    OtherField = x.Attribute("OtherField").Value;
                    string OtherPID = x.Attribute("OtherFieldPID").Value;
                    string calc = x.Attribute("CalculationType").Value;
                    PrimaryField = x.Attribute("PrimaryField").Value;

                    ErrMsg = x.Attribute("ErrorMsg").Value;
                    SheetId = x.Attribute("SheetID").Value;

                    // OtherField must name at least three fields, or Field[2] throws
                    // IndexOutOfRangeException. Any names after the third are ignored.
                    Field = OtherField.Split('|');
                    var FIdata = ObjXDocStagging.Descendants("Row").Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID)
                        .Where(r => Convert.ToDecimal((!string.IsNullOrEmpty(r.Attribute(FieldName).Value) ? r.Attribute(FieldName).Value : "0")) < Convert.ToDecimal((!string.IsNullOrEmpty(r.Attribute(Field[0]).Value) ? r.Attribute(Field[0]).Value : "0")) + Convert.ToDecimal((!string.IsNullOrEmpty(r.Attribute(Field[1]).Value) ? r.Attribute(Field[1]).Value : "0")) + Convert.ToDecimal((!string.IsNullOrEmpty(r.Attribute(Field[2]).Value) ? r.Attribute(Field[2]).Value : "0")))
                        .Select(r => new { PanNo = r.Attribute(PrimaryField).Value, ReportedValue = r.Attribute(FieldName).Value }).ToArray();

                    if (FIdata.Count() > 0)
                    {
                        foreach (var item in FIdata)
                        {
                            iErrCount = iErrCount + 1;
                            xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()), new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))), new XAttribute("ColumnName", FieldName), new XAttribute("ReportedValue", item.ReportedValue.ToString()), new XAttribute("ExpectedValue", ""), new XAttribute("Description", ErrMsg + ": Field:-" + FieldName + "," + PrimaryField + ":" + item.PanNo)));
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // This catch does not log. SheetId and FieldName hold the values last assigned, so
                // a throw before this rule reads SheetID names the previous rule's sheet, or an
                // empty name on the first rule. GetSheetName keeps an empty or non-numeric id as
                // text.
                throw new System.SystemException("Sheet:-" + GetSheetName(SheetId) + "|" + FieldName + "|" + ex.ToString(), ex);
            }
        }
    }
}
