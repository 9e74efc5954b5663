/*
 * Pairs one context with a list of its context references, the list starting empty.
 */
using System.Collections.Generic;

namespace WelmeTro
{
    public class ClsCollection
    {
        public ClsContext Context;

        public List<ClsContextRef> ContextRefList;

        public ClsCollection()
        {
            ContextRefList = new List<ClsContextRef>();
        }
    }
}
