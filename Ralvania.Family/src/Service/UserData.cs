/*
 * Serializable data models for the signed-in user, their features, subscriptions and coupon
 * redemptions, and the plan catalogue with its pricing; the public fields are what Unity
 * serialization reads and writes. UserData adds lookups over its arrays: access to a feature by
 * name, the first valid subscription, and the first unexpired student-pass coupon. It also has two
 * checks that either return true or throw UserAccessException. Feature and IapProduct define
 * field-by-field equality with matching hash codes, so equal instances behave the same in
 * comparisons and hashed collections.
 */
using Ralvania.Family.StudentPass;
using System;
using UnityEngine;

namespace Ralvania.Family.Service
{
    [Serializable]
    public class UserData
    {
        public User user;
        /// <summary>
        /// These arrays start empty rather than null, so the lookups below can iterate them before
        /// any data has been filled in.
        /// </summary>
        public Feature[] activeFeatures = new Feature[0];
        public UserSubscription[] subscriptions = new UserSubscription[0];
        public StudentPassFeatureCoupon[] featureCouponRedemptions = new StudentPassFeatureCoupon[0];

        public bool HasAccessToFeature(string featureName)
        {
            // This is an exact match on name only; description, quantifier and weight are ignored.
            return Array.Exists(activeFeatures, feature => feature.name == featureName);
        }

        public StudentPassFeatureCoupon GetValidStudentPassFeatureCoupon()
        {
            // This returns early for no redemptions; the loop below would also return null in that
            // case.
            if (featureCouponRedemptions.Length == 0) return null;

            foreach (StudentPassFeatureCoupon featureCouponRedemption in featureCouponRedemptions)
            {
                // The first redemption in array order wins if its coupon type is exactly
                // "STUDENT_PASS" and Expired() is false; a redemption whose featureCoupon is null
                // throws here.
                if (featureCouponRedemption.featureCoupon.type == "STUDENT_PASS" && !featureCouponRedemption.Expired()) 
                    return featureCouponRedemption;
            }

            return null;
        }

        public UserSubscription GetActiveSubscription()
        {
            // The first subscription with valid set wins, in array order, so [invalid, valid A,
            // valid B] returns A; null comes back when none is valid or the array is empty.
            foreach(UserSubscription subscription in subscriptions)
            {
                if (subscription.valid)
                {
                    return subscription;
                }
            }

            return null;
        }
        
        /// <summary>
        /// This returns true only for a social primary usage; every other outcome throws with a
        /// reason that names the account kind.
        /// </summary>
        public bool VerifyIsSocialUser()
        {
            PrimaryUsage primaryUsage;
            // The parse ignores case, so "Social" matches. Null text fails the parse and is
            // reported as unexpected. Numeric text also parses, and a number that matches no
            // member falls through to the default case.
            if (!Enum.TryParse(user.primaryUsage, true, out primaryUsage))
            {
                throw new UserAccessException(user.uuid, UserAccessException.FailureReason.UnexpectedPrimaryUsage);
            }

            switch (primaryUsage)
            {
                case PrimaryUsage.social:
                    break;
                case PrimaryUsage.youngstudent:
                    throw new UserAccessException(user.uuid, UserAccessException.FailureReason.SignedInWithYoungStudentAccount);
                case PrimaryUsage.student:
                    throw new UserAccessException(user.uuid, UserAccessException.FailureReason.SignedInWithStudentAccount);
                case PrimaryUsage.teacher:
                    throw new UserAccessException(user.uuid, UserAccessException.FailureReason.SignedInWithTeacherAccount);
                case PrimaryUsage.business:
                    throw new UserAccessException(user.uuid, UserAccessException.FailureReason.SignedInWithBusinessAccount);
                default:
                    throw new UserAccessException(user.uuid, UserAccessException.FailureReason.UnexpectedPrimaryUsage);
            }

            // Only the social case reaches this line.
            return true;
        }
        
        /// <summary>
        /// This returns true unless some valid subscription passes the product test; the first one
        /// that does causes a throw.
        /// </summary>
        public bool VerifyNotAlreadySubscribed()
        {
            foreach(UserSubscription subscription in subscriptions)
            {
                // The comparisons use SocialProductType member names as ToString() yields them, so
                // product must hold the exact member name to match either test.
                if (subscription.valid && (subscription.product == SocialProductType.plus.ToString() || subscription.product != SocialProductType.plus_home.ToString()))
                {
                    // The offending subscription is logged as JSON before the throw, because the
                    // exception carries only the user id and a reason.
                    Debug.Log("VerifyIsSocialUserAndIsNotSubscriber failed; has another active social plan:" +
                              JsonUtility.ToJson(subscription));

                    // The platform comparison is case-sensitive, and any other value, null
                    // included, yields the app-store reason.
                    if (subscription.platform == "Web")
                    {
                        throw new UserAccessException(user.uuid,
                                    UserAccessException.FailureReason.UserHasHomeSubscriptionFromWeb);
                    }
                    else
                    {
                        throw new UserAccessException(user.uuid,
                                    UserAccessException.FailureReason.UserHasHomeSubscriptionFromRalvaniaApp);
                    }
                }
            }

            return true;
        }
    }

    /// <summary>
    /// This is a subscription record as received; valid is the only flag the UserData lookups read,
    /// and expiresAt stays an unparsed string.
    /// </summary>
    [Serializable]
    public class UserSubscription
    {
        public string planCode;
        public string planName;
        public string product;
        public string state;
        public string platform;
        public string expiresAt;
        public bool valid;
        public bool inTrial;
    }

    [Serializable]
    public class User
    {
        public string uuid;
        public string name;
        public string username;
        public string countryCode;

        public string primaryUsage;
        
        public string email;
        public UserAvatar avatar;

        /// <summary>
        /// A null username throws NullReferenceException here.
        /// </summary>
        public bool IsStub()
        {
            return username.StartsWith("stub_user_");
        }
    }

    [Serializable]
    public class AuthenticateData
    {
        public string access_token;
        public long expires;
        public User user;
    }

    [Serializable]
    public class Feature : IEquatable<Feature>
    {
        public string name;
        public string description;
        public string quantifier;
        public int? weight;

        /// <summary>
        /// All four fields must match; weight uses nullable equality, so two null weights are
        /// equal.
        /// </summary>
        public bool Equals(Feature other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return name == other.name && description == other.description && quantifier == other.quantifier && weight == other.weight;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact runtime type check means a subclass instance never equals a base instance,
            // even with identical fields.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((Feature) obj);
        }

        public override int GetHashCode()
        {
            // Arithmetic is unchecked so the repeated multiply-by-397 wraps instead of throwing.
            // For a null name, the first step gives 0, and the next line reduces to the
            // description's hash. A null weight hashes to 0.
            unchecked
            {
                var hashCode = (name != null ? name.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (description != null ? description.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (quantifier != null ? quantifier.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ weight.GetHashCode();
                return hashCode;
            }
        }
    }

    /// <summary>
    /// This is a response envelope: a result with message and code, plus content holding the family
    /// plans and their pricing.
    /// </summary>
    [Serializable]
    public class PlansRequestResponse
    {
        public Result result;
        public Content content;

        [Serializable]
        public class Result
        {
            public string message;
            public int code;
        }

        [Serializable]
        public class Content
        {
            public IapProduct[] mobile_family_plans;
            public IapProductPricing[] mobile_pricing;
        }
    }

    [Serializable]
    public class IapProductPricing
    {
        public string planCode;
        public string discountPercent;
    }
    [Serializable]
    public class SplittoolPlansData
    {
        public IapProduct[] servicePlans;
        public IapProductPricing planPricing;
    }

    [Serializable]
    public class IapProduct : ICloneable, IEquatable<IapProduct>
    {
        public string planCode;
        public string description;
        public string platform;
        public string minimumVersion;
        public string product;
        public string planIntervalUnit;
        /// <summary>
        /// These defaults apply only when an instance is constructed with new; fields that a later
        /// assignment sets keep that value instead.
        /// </summary>
        public int planIntervalLength = 1;
        public string trialIntervalUnit;
        public IAPProductType productType = IAPProductType.Subscription;
        public int trialIntervalLength;
        public int discountPercent;
        public Feature[] features;
        public float localizedPrice;
        public string localizedPriceString;
        public string isoCurrencyCode;

        /// <summary>
        /// Every field takes part. features is compared by array reference through object.Equals,
        /// so two separate arrays of equal Features are unequal. localizedPrice uses float.Equals,
        /// so NaN equals NaN.
        /// </summary>
        public bool Equals(IapProduct other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return planCode == other.planCode && description == other.description && platform == other.platform &&
                   minimumVersion == other.minimumVersion && product == other.product &&
                   planIntervalUnit == other.planIntervalUnit && planIntervalLength == other.planIntervalLength &&
                   trialIntervalUnit == other.trialIntervalUnit && trialIntervalLength == other.trialIntervalLength &&
                   discountPercent == other.discountPercent && productType == other.productType &&
                   Equals(features, other.features) && localizedPrice.Equals(other.localizedPrice) &&
                   localizedPriceString == other.localizedPriceString && isoCurrencyCode == other.isoCurrencyCode;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((IapProduct) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = (planCode != null ? planCode.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (description != null ? description.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (platform != null ? platform.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (minimumVersion != null ? minimumVersion.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (product != null ? product.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (planIntervalUnit != null ? planIntervalUnit.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ planIntervalLength;
                hashCode = (hashCode * 397) ^ (trialIntervalUnit != null ? trialIntervalUnit.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ trialIntervalLength;
                hashCode = (hashCode * 397) ^ discountPercent;
                hashCode = (hashCode * 397) ^ (int) productType;
                // The array's reference hash is used, which matches the reference comparison of
                // features in Equals.
                hashCode = (hashCode * 397) ^ (features != null ? features.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ localizedPrice.GetHashCode();
                hashCode = (hashCode * 397) ^ (localizedPriceString != null ? localizedPriceString.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (isoCurrencyCode != null ? isoCurrencyCode.GetHashCode() : 0);
                return hashCode;
            }
        }
        
        /// <summary>
        /// The copy is shallow: the clone shares the same features array and Feature objects, so it
        /// still compares equal to the source.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
