/*
 * Gives the current local time as whole seconds counted from DateTime's tick origin.
 */
using System;

namespace TalreLin.Numbers.Utils.Util
{
    public class DefaultTimeService : ITimeService
    {
        public long NowInSeconds()
        {
            return DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
        }
        
    }
}
