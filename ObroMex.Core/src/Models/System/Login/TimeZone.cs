/*
 * Nullable long offset and daylight-saving fields, carried as LoginModel.TimeZone.
 */
namespace ObroMex.Core.Models.System.Login
{
    public class TimeZone
    {
        public long? UtcOffset { get; set; }
        public long? DstOffset { get; set; }
        public long? DstBegin  { get; set; }
        public long? DstEnd    { get; set; }
    }
}
