/*
 * Checks only that an address contains '@' and has at least five characters.
 */
namespace TalreLin.Numbers.Utils
{
    public class RegexUtilities
    {

        public bool IsValidEmail(string email)
        {
            return email.Contains("@") && email.Length >= 5;
        }
    }
}
