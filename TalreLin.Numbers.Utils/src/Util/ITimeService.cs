/*
 * Supplies the current time as a whole count of seconds.
 */
namespace TalreLin.Numbers.Utils.Util
{
    public interface ITimeService
    {
        long NowInSeconds();
    }
}
