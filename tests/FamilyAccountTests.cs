/*
 * Tests account rules on UserData with no scene or server involved. The cases cover feature
 * access, choosing the valid student-pass coupon and the active subscription, stub-user detection,
 * and the social-user and not-yet-subscribed checks, which throw UserAccessException with a
 * reason. They also cover value equality and cloning of Feature and IapProduct, and
 * InternetReachabilityProvider. Account and Coupon build minimal data, and Coupon sets the expiry
 * relative to the current UTC time.
 */
using System;
using Ralvania.Family.Service;
using Ralvania.Family.StudentPass;
using Xunit;
using Reason = Ralvania.Family.Service.UserAccessException.FailureReason;

namespace Tests
{
    public class FamilyAccountTests
    {
        /// <summary>
        /// By default the account has primaryUsage "social" and the username "stub_user_1", which
        /// IsStub is later expected to accept.
        /// </summary>
        static UserData Account(string primaryUsage = "social", params UserSubscription[] subscriptions) => new UserData
        {
            user = new User { uuid = "u1", username = "stub_user_1", primaryUsage = primaryUsage },
            subscriptions = subscriptions,
        };

        /// <summary>
        /// A negative days value gives a coupon that has already expired; the "o" format writes a
        /// round-trip ISO 8601 timestamp.
        /// </summary>
        static StudentPassFeatureCoupon Coupon(string type, int days) => new StudentPassFeatureCoupon
        {
            featureCoupon = new FeatureCoupon { type = type },
            expiresAt = DateTime.UtcNow.AddDays(days).ToString("o"),
        };

        [Fact]
        public void AccountRulesOnUserData()
        {
            // Of a (invalid), b and c (both valid), GetActiveSubscription must return b, the first
            // valid one.
            var data = Account(subscriptions: new[] { new UserSubscription { product = "a" }, new UserSubscription { product = "b", valid = true }, new UserSubscription { product = "c", valid = true } });
            data.activeFeatures = new[] { new Feature { name = "Maths" } };
            var valid = Coupon("STUDENT_PASS", 3);
            // Only the last coupon is both of type STUDENT_PASS and unexpired, so both the type
            // and the expiry are checked.
            data.featureCouponRedemptions = new[] { Coupon("STUDENT_PASS", -1), Coupon("OTHER", 3), valid };

            Assert.True(data.HasAccessToFeature("Maths"));
            // Feature names are compared case-sensitively.
            Assert.False(data.HasAccessToFeature("maths"));
            Assert.Same(valid, data.GetValidStudentPassFeatureCoupon());
            Assert.Equal("b", data.GetActiveSubscription().product);
            Assert.True(data.user.IsStub());
            // Stub detection is case-sensitive on the username.
            Assert.False(new User { username = "Stub_user_1" }.IsStub());

            var empty = new UserData();
            // With null arrays, both lookups return null instead of throwing.
            Assert.Null(empty.GetValidStudentPassFeatureCoupon());
            Assert.Null(empty.GetActiveSubscription());
        }

        [Theory]
        [InlineData("Social", null)]
        [InlineData("youngstudent", Reason.SignedInWithYoungStudentAccount)]
        [InlineData("student", Reason.SignedInWithStudentAccount)]
        [InlineData("TEACHER", Reason.SignedInWithTeacherAccount)]
        [InlineData("business", Reason.SignedInWithBusinessAccount)]
        [InlineData("parent", Reason.UnexpectedPrimaryUsage)]
        [InlineData("7", Reason.UnexpectedPrimaryUsage)]
        public void VerifyIsSocialUser(string primaryUsage, Reason? reason)
        {
            var data = Account(primaryUsage);
            if (reason == null)
                Assert.True(data.VerifyIsSocialUser());
            else
                Assert.Equal(reason, Assert.Throws<UserAccessException>(() => data.VerifyIsSocialUser()).Reason);
        }

        [Theory]
        [InlineData("plus", "Web", true, Reason.UserHasHomeSubscriptionFromWeb)]
        [InlineData("plus", null, true, Reason.UserHasHomeSubscriptionFromRalvaniaApp)]
        [InlineData("school", "iOS", true, Reason.UserHasHomeSubscriptionFromRalvaniaApp)]
        [InlineData("plus_home", "Web", true, null)]
        [InlineData("plus", "Web", false, null)]
        public void VerifyNotAlreadySubscribed(string product, string platform, bool valid, Reason? reason)
        {
            var data = Account(subscriptions: new UserSubscription { product = product, platform = platform, valid = valid });
            if (reason == null)
                Assert.True(data.VerifyNotAlreadySubscribed());
            else
                Assert.Equal(reason, Assert.Throws<UserAccessException>(() => data.VerifyNotAlreadySubscribed()).Reason);
        }

        [Fact]
        public void FeatureAndProductEqualityAndClone()
        {
            // Features compare by name and weight, and equal features hash alike.
            Assert.Equal(new Feature { name = "a", weight = 2 }, new Feature { name = "a", weight = 2 });
            Assert.Equal(new Feature { name = "a", weight = 2 }.GetHashCode(), new Feature { name = "a", weight = 2 }.GetHashCode());
            Assert.NotEqual(new Feature { name = "a", weight = 2 }, new Feature { name = "a" });

            var product = new IapProduct { planCode = "p", features = new[] { new Feature() } };
            var clone = (IapProduct) product.Clone();
            Assert.NotSame(product, clone);
            Assert.Equal(product, clone);
            // Clone is shallow: the features array is shared by reference.
            Assert.Same(product.features, clone.features);
            // Both Feature instances are equal by value, yet the products differ, so product
            // equality compares the features array by reference.
            Assert.NotEqual(product, new IapProduct { planCode = "p", features = new[] { new Feature() } });
        }

        [Fact]
        public void InternetReachabilityAsksEveryTime()
        {
            var online = true;
            // The delegate is called on each read, so a change in the result shows at once without
            // caching.
            var provider = new InternetReachabilityProvider(() => online);
            Assert.True(provider.IsInternetReachable);
            online = false;
            Assert.False(provider.IsInternetReachable);
        }
    }
}
