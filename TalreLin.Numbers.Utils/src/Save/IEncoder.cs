/*
 * Turns a data string into an encoded byte array.
 */
namespace TalreLin.Numbers.Utils.Save
{
    public interface IEncoder
    {
        byte[] Encode(string Data);
    }
}
