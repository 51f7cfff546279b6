/*
 * Exception type for sign-in, logout and session refresh failures, with the usual message and
 * inner-exception constructors.
 */
using System;

namespace VALROVIA.LoginAccess
{
    public class LoginAccessException : Exception
    {
        public LoginAccessException() {}

        public LoginAccessException(string message):base(message)
        {
        }

        public LoginAccessException(string message, Exception innerException):base(message, innerException)
        {
        }
    }
}
