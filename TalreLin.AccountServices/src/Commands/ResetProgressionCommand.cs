/*
 * Abstract scriptable command base that implements the reset-progression command interface and
 * leaves the behaviour to subclasses.
 */
using TalreLin.Commands;

namespace TalreLin.AccountServices.Commands
{
    public abstract class ResetProgressionCommand : CommandScriptableObject, IResetProgressionCommand
    {
        protected ResetProgressionCommand()
        {
        }
    }
}
