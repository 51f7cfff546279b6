/*
 * Two exception types signal authentication state errors: one for authenticating a second time,
 * one for an authenticator that is not ready. Each has a parameterless constructor with a default
 * message, message and inner-exception overloads, and a protected serialization constructor.
 */
using System;

namespace VALROVIA.Backend.Authenticator
{
    [Serializable]
    public class AlreadyAuthenticatedException : Exception
    {
        public AlreadyAuthenticatedException()
            : this("Aldready authenticated, will not authenticate again") {
        }

        public AlreadyAuthenticatedException(string message) : base(message) { }
        public AlreadyAuthenticatedException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// Lets runtime serialization rebuild the exception from stored data; it passes straight to
        /// the base constructor.
        /// </summary>
        protected AlreadyAuthenticatedException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class CannotAuthenticateException : Exception
    {
        /// <summary>
        /// The default message is used only when thrown without detail; CheckAuthenticationPossible
        /// supplies its own.
        /// </summary>
        public CannotAuthenticateException()
            : this("Cannot authenticate now") {
        }

        public CannotAuthenticateException(string message) : base(message) { }
        public CannotAuthenticateException(string message, Exception inner) : base(message, inner) { }

        protected CannotAuthenticateException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
