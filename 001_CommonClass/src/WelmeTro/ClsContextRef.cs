/*
 * Describes one reported value with the element, period, unit, precision and footnote that go with
 * it; everything is a string except one ushort value paired with the element.
 */
using System.Collections.Generic;

namespace WelmeTro
{
    public class ClsContextRef
    {
        public string PropPubStrPrimaryElement { get; set; }

        public ushort PropPubStrPrimaryElementHashCode { get; set; }

        public List<ClsDimDom> PropPubLstDimDom { get; set; }

        public string PropPubStrValue { get; set; }

        public string PropPubStrFromDate { get; set; }

        public string PropPubStrToDate { get; set; }

        public string PropPubStrContextRef { get; set; }

        public string PropPubUnit { get; set; }

        public string PropPubDecimals { get; set; }

        public List<ClsDimDom> PropPubLstTypedDimDom { get; set; }

        public string PropPubStrFootNoteId { get; set; }

        public string PropPubStrFootNoteValue { get; set; }

        /// <summary>
        /// Both dimension lists start empty; every other property stays null until a caller sets
        /// it.
        /// </summary>
        public ClsContextRef()
        {
            PropPubLstDimDom = new List<ClsDimDom>();
            PropPubLstTypedDimDom = new List<ClsDimDom>();
        }
    }
}
