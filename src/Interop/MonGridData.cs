/*
 * Pairs a monitor grid ID with its display name.
 */
namespace Interop
{
    public class MonGridData
    {
        public uint MonGridID { get; set; }
	    public string MonGridName { get; set; }
    }
}
