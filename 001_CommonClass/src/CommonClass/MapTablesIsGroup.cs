/*
 * Holds a mapped column name together with its IsGroup flag.
 */
namespace CommonClass
{
    public class MapTablesIsGroup
    {
        public string MapColmnName { get; set; }
        public bool MapColumnIsGroup { get; set; }
    }
}
