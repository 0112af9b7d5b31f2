/*
 * Maps a formula abbreviation to a device ID and one of its property names.
 */
using TorsaRex.Core.Lib.Model;
using System.Linq.Expressions;

namespace TorsaRex.Core.Lib.IFTTT
{
    public class DeviceVariable
    {
        public long ID { get; set; }
        public string Variable { get; set; }
        public string Abbr { get; set; }
    }

}
