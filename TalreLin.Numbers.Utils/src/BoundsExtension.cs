/*
 * Tests whether one axis-aligned box fits inside another and works out how much the inner box
 * would have to shrink to fit. For each enabled axis it probes the inner box's two faces with
 * points that keep the outer box's centre on the other two axes. The smallest factor found is
 * written through the ref parameter whether or not containment holds.
 */
using UnityEngine;

namespace TalreLin.Numbers.Utils
{
    public static class BoundsExtension
    {
        /// <summary>
        /// _bd is the container and _bd2 the box being tested. Clearing _x, _y or _z skips that
        /// axis, so the axis can neither fail the test nor lower _scl.
        /// </summary>
        public static bool BoundsContainsBounds(this Bounds _bd, Bounds _bd2, ref float _scl, bool _x = true, bool _y = true, bool _z = true)
        {
            bool isContained = true;
            // Starting at 1 means that _scl comes out as 1, or no shrinking, when every probed
            // face fits.
            float sclMin     = 1f;

            if (_x)
            {
                bool bFaceContained = _bd.Contains(new Vector3(_bd2.center.x + _bd2.size.x / 2f, _bd.center.y, _bd.center.z));
                isContained &= bFaceContained;
                // Each face found outside lowers the scale by its own overshoot.
                if (!bFaceContained)
                {
                    float delta = _bd2.center.x + _bd2.size.x / 2f - (_bd.center.x + _bd.size.x / 2f);
                    // Example: the container has centre 0 and size 10, so its face is at 5. The
                    // inner box has centre 0 and size 12, so its face is at 6. Delta is 1 and the
                    // factor is 1 - 1/6 ≈ 0.833, which brings the half size of 6 down to 5.
                    sclMin = Mathf.Min(sclMin,1f - delta / (_bd2.size.x/2f));
                }

                bFaceContained = _bd.Contains(new Vector3(_bd2.center.x - _bd2.size.x / 2f, _bd.center.y, _bd.center.z));
                isContained &= bFaceContained;
                if (!bFaceContained)
                {
                    // Past the lower face the overshoot is container minus inner, so it stays
                    // positive like the upper-face delta.
                    float delta = _bd.center.x - _bd.size.x / 2f - (_bd2.center.x - _bd2.size.x / 2f);
                    sclMin = Mathf.Min(sclMin, 1f - delta / (_bd2.size.x / 2f));
                }
            }

            if (_y)
            {
                bool bFaceContained = _bd.Contains(new Vector3(_bd.center.x, _bd2.center.y + _bd2.size.y / 2f, _bd.center.z));
                isContained &= bFaceContained;
                if (!bFaceContained)
                {
                    float delta = _bd2.center.y + _bd2.size.y / 2f - (_bd.center.y + _bd.size.y / 2f);
                    sclMin = Mathf.Min(sclMin, 1f - delta / (_bd2.size.y / 2f));
                }

                bFaceContained = _bd.Contains(new Vector3(_bd.center.x, _bd2.center.y - _bd2.size.y / 2f, _bd.center.z));
                isContained &= bFaceContained;
                if (!bFaceContained)
                {
                    float delta = _bd.center.y - _bd.size.y / 2f - (_bd2.center.y - _bd2.size.y / 2f);
                    sclMin = Mathf.Min(sclMin, 1f - delta / (_bd2.size.y / 2f));
                }
            }
            if (_z)
            {
                bool bFaceContained = _bd.Contains(new Vector3(_bd.center.x, _bd.center.y, _bd2.center.z + _bd2.size.z / 2f));
                isContained &= bFaceContained;
                if (!bFaceContained)
                {
                    float delta = _bd2.center.z + _bd2.size.z / 2f - (_bd.center.z + _bd.size.z / 2f);
                    sclMin = Mathf.Min(sclMin, 1f - delta / (_bd2.size.z / 2f));
                }

                bFaceContained = _bd.Contains(new Vector3(_bd.center.x, _bd.center.y, _bd2.center.z - _bd2.size.z / 2f));
                isContained &= bFaceContained;
                if (!bFaceContained)
                {
                    float delta = _bd.center.z - _bd.size.z / 2f - (_bd2.center.z - _bd2.size.z / 2f);
                    sclMin = Mathf.Min(sclMin, 1f - delta / (_bd2.size.z / 2f));
                }
            }

            _scl = sclMin;

            return isContained;
        }
    }
}
