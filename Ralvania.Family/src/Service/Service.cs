/*
 * Holds the family app's shared service types: a reachability flag, enums of usages and product
 * types, an empty serializable avatar, and an exception that carries the reason a user is refused.
 */
using System;

namespace Ralvania.Family.Service
{
    public interface IInternetReachabilityProvider
    {
        bool IsInternetReachable { get; }
    }

    public enum PrimaryUsage { social, youngstudent, student, teacher, business }

    public enum SocialProductType { plus, plus_home }

    public enum IAPProductType { Subscription }

    [Serializable]
    public class UserAvatar
    {
    }

    /// <summary>
    /// Tells why a user may not use the family offer.
    /// </summary>
    public class UserAccessException : Exception
    {
        public enum FailureReason
        {
            UnexpectedPrimaryUsage,
            SignedInWithYoungStudentAccount,
            SignedInWithStudentAccount,
            SignedInWithTeacherAccount,
            SignedInWithBusinessAccount,
            UserHasHomeSubscriptionFromWeb,
            UserHasHomeSubscriptionFromRalvaniaApp,
        }

        public FailureReason Reason { get; }

        /// <summary>
        /// The message joins the id and the reason's name: uuid "42" with
        /// SignedInWithStudentAccount gives "User 42: SignedInWithStudentAccount". Reason keeps the
        /// enum value for code that must tell cases apart.
        /// </summary>
        public UserAccessException(string uuid, FailureReason reason) : base($"User {uuid}: {reason}")
        {
            Reason = reason;
        }
    }
}
