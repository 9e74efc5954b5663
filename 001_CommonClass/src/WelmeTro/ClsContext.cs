/*
 * Holds a context ID and three lists of dimension entries; the constructor creates each list
 * empty.
 */
using System.Collections.Generic;

namespace WelmeTro
{
    public class ClsContext
    {
        public string PropPubStrContextID { get; set; }

        public List<ClsDimDom> PropPubLstDimDom { get; set; }

        public List<ClsDimDom> PropPubLstTypedDimDom { get; set; }

        public List<ClsDimDom> PropPubLstDynDimDom { get; set; }

        public bool PropPubBlnIsContextTypedDim
        {
            // True once the typed list holds any entry; throws if that list was set to null.
            get { return PropPubLstTypedDimDom.Count > 0; }
        }

        public ClsContext()
        {
            PropPubLstDimDom = new List<ClsDimDom>();
            PropPubLstTypedDimDom = new List<ClsDimDom>();
            PropPubLstDynDimDom = new List<ClsDimDom>();
        }
    }
}
