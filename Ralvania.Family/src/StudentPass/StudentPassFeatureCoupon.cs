using System;
using System.Globalization;

namespace Ralvania.Family.StudentPass
{
    [Serializable]
    public class FeatureCoupon
    {
        public string type;
    }

    /// <summary>
    /// A redeemed coupon, valid until expiresAt (an ISO 8601 date, UTC unless it says otherwise).
    /// </summary>
    [Serializable]
    public class StudentPassFeatureCoupon
    {
        public FeatureCoupon featureCoupon;
        public string expiresAt;

        public bool Expired()
        {
            return DateTime.Parse(expiresAt, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal) <= DateTime.UtcNow;
        }
    }
}
