/*
 * Pairs a source column name with a destination column name; MapTables wraps a sequence of such
 * pairs.
 */
using System.Collections.Generic;

namespace CommonClass
{
    public class MapTable
    {
        public string MapColmnName { get; set; }
        public string DestColmnName { get; set; }
    }

    public class MapTables
    {
        public IEnumerable<MapTable> LstMapTable { get; set; }
    }
}
