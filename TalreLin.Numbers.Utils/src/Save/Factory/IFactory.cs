/*
 * Builds or finds a level object of type U from its configuration.
 */
using TalreLin.Numbers.Utils.Save.Configurable;

namespace TalreLin.Numbers.Utils.Save.Factory
{
    public interface IFactory<U>
    {
        U FindOrInstantiate(IConfig _config);
    }
}
