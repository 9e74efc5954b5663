/*
 * Holds one dimension name with its domain and member, plus a ushort beside the dimension.
 */
namespace WelmeTro
{
    public class ClsDimDom
    {
        public string PropPubStrDimension { get; set; }

        public ushort PropPubStrDimensionHashCode { get; set; }

        public string PropPubStrDomain { get; set; }

        public string PropPubStrDomainMember { get; set; }
    }
}
