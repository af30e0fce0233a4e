/*
 * Describes a span of versions by an optional lower and upper System.Version boundary, a flag per
 * boundary telling whether it is included, and a flag marking the span as an exclusion. Internal
 * setters build the range step by step, and the getters of both interfaces report it, returning
 * copies of the boundary versions. A null boundary means unlimited, both null form the all range,
 * and equal non-null boundaries form a single-version dot range. The class only stores the
 * description and does not test whether a version lies inside.
 */
using torneTec.SessionManager.Interfaces;

namespace torneTec.SessionManager
{
    internal class VersionRange : IVersionRange, torneTec.SessionManagerInterfaces.IVersionRange
    {

        //It indicates that the lower limit of the range is included or not, e.g. >= 1.4.
        private bool isLowerLimitIncluded = true;

        //It indicates that the upper limit of the range is included or not, e.g. <= 1.5.
        private bool isUpperLimitIncluded = true;

        //It holds the definition of version range.
        //A version range specifies a set of versions using a lower and upper boundary.
        //Lower and upper limit inclusive default to true.
        //Any null boundary is assumed to be unlimited.
        private System.Version lowerLimit = null;
        /// <summary>
        /// The two limits are set independently and not compared with each other, so a lower limit
        /// above the upper one is kept as given.
        /// </summary>
        private System.Version upperLimit = null;
        /// <summary>
        /// Only stored and reported; no other getter takes it into account.
        /// </summary>
        private bool isExclusion = false;


        /// <summary>
        /// Null-safe copy helper; callers get their own Version object rather than the stored one.
        /// </summary>
        private System.Version Clone(System.Version v)
        {
            if (v != null)
            {
                return v.Clone() as System.Version;
            }

            return null;
        }

        /// <summary>
        /// Makes both sides unlimited with both inclusion flags true; the exclusion flag is left
        /// unchanged.
        /// </summary>
        internal void SetAllRange()
        {
            upperLimit = null;
            lowerLimit = null;
            isLowerLimitIncluded = true;
            isUpperLimitIncluded = true;
        }

        internal void SetDotRange(int major, int minor, int maintenance, int build)
        {
            // The four arguments fill Version's Major, Minor, Build and Revision in that order, so
            // maintenance becomes Build and build becomes Revision; a negative value makes the
            // constructor throw.
            System.Version version = new System.Version(major, minor, maintenance, build);
            upperLimit = version;
            lowerLimit = Clone(version);
            isLowerLimitIncluded = true;
            isUpperLimitIncluded = true;
        }


        /// <summary>
        /// Changes only the boundary; the inclusion flag keeps whatever value it had.
        /// </summary>
        internal void SetUpperLimit(int major, int minor, int maintenance, int build)
        {
            upperLimit = new System.Version(major, minor, maintenance, build);
        }

        internal void SetLowerLimit(int major, int minor, int maintenance, int build)
        {
            lowerLimit = new System.Version(major, minor, maintenance, build);
        }

        /// <summary>
        /// Unlike SetAllRange, this clears the inclusion flag, so an unlimited upper side reports
        /// IsUpperLimitIncluded false here but true after SetAllRange.
        /// </summary>
        internal void SetUpperLimitUnbounded()
        {
            upperLimit = null;
            isUpperLimitIncluded = false;
        }

        internal void SetLowerLimitUnbounded()
        {
            lowerLimit = null;
            isLowerLimitIncluded = false;
        }

        internal void IncludeUpperLimit()
        {
            isUpperLimitIncluded = true;
        }

        internal void IncludeLowerLimit()
        {
            isLowerLimitIncluded = true;
        }

        internal void ExcludeUpperLimit()
        {
            isUpperLimitIncluded = false;
        }

        internal void ExcludeLowerLimit()
        {
            isLowerLimitIncluded = false;
        }

        /// <summary>
        /// Marks the range as one to be excluded; the boundaries are left as they are.
        /// </summary>
        internal void SetRangeAsExclusion()
        {
            isExclusion = true;
        }

        internal void ClearRangeAsExclusion()
        {
            isExclusion = false;
        }

        System.Version IVersionRange.DotRange
        {
            get
            {
                System.Version result = null;
                // Null unless both limits exist and are equal; then a copy of the lower limit is
                // returned.
                if (((IVersionRange)this).IsDotRange == true)
                {
                    result = Clone(lowerLimit);
                }
                return result;
            }
        }

        bool IVersionRange.IsDotRange
        {
            get
            {
                bool result = false;
                // Version's == operator compares component values, not references.
                if ((upperLimit != null) && (lowerLimit != null) && (upperLimit == lowerLimit))
                {
                    result = true;
                }

                return result;
            }
        }

        bool IVersionRange.IsLowerBoundaryUnlimited
        {
            get
            {
                return lowerLimit == null;
            }
        }

        bool IVersionRange.IsLowerLimitIncluded
        {
            get
            {
                return isLowerLimitIncluded;
            }
        }

        bool IVersionRange.IsUpperBoundaryUnlimited
        {
            get
            {
                return upperLimit == null;
            }
        }

        bool IVersionRange.IsUpperLimitIncluded
        {
            get
            {
                return isUpperLimitIncluded;
            }
        }

        System.Version IVersionRange.LowerLimit
        {
            get
            {
                return Clone(lowerLimit);
            }
        }

        System.Version IVersionRange.UpperLimit
        {
            get
            {
                return Clone(upperLimit);
            }
        }

        /// <summary>
        /// Depends only on the boundaries; the inclusion and exclusion flags are ignored.
        /// </summary>
        bool IVersionRange.IsAllRange
        {
            get
            {
                return (upperLimit == null) && (lowerLimit == null);
            }
        }

        bool IVersionRange.IsExclusion
        {
            get
            {
                return isExclusion;
            }
        }

        /// <summary>
        /// The members of this second interface forward to the IVersionRange implementations above,
        /// so both interfaces report the same state.
        /// </summary>
        System.Version torneTec.SessionManagerInterfaces.IVersionRange.DotRange
        {
            get
            {
                return ((IVersionRange)this).DotRange;
            }
        }

        bool torneTec.SessionManagerInterfaces.IVersionRange.IsDotRange
        {
            get
            {
                return ((IVersionRange)this).IsDotRange;
            }
        }

        bool torneTec.SessionManagerInterfaces.IVersionRange.IsLowerBoundaryUnlimited
        {
            get
            {
                return ((IVersionRange)this).IsLowerBoundaryUnlimited;
            }
        }

        bool torneTec.SessionManagerInterfaces.IVersionRange.IsLowerLimitIncluded
        {
            get
            {
                return ((IVersionRange)this).IsLowerLimitIncluded;
            }
        }

        bool torneTec.SessionManagerInterfaces.IVersionRange.IsUpperBoundaryUnlimited
        {
            get
            {
                return ((IVersionRange)this).IsUpperBoundaryUnlimited;
            }
        }

        bool torneTec.SessionManagerInterfaces.IVersionRange.IsUpperLimitIncluded
        {
            get
            {
                return ((IVersionRange)this).IsUpperLimitIncluded;
            }
        }

        System.Version torneTec.SessionManagerInterfaces.IVersionRange.LowerLimit
        {
            get
            {
                return ((IVersionRange)this).LowerLimit;
            }
        }

        System.Version torneTec.SessionManagerInterfaces.IVersionRange.UpperLimit
        {
            get
            {
                return ((IVersionRange)this).UpperLimit;
            }
        }

        bool torneTec.SessionManagerInterfaces.IVersionRange.IsAllRange
        {
            get
            {
                return ((IVersionRange)this).IsAllRange;
            }
        }

        bool torneTec.SessionManagerInterfaces.IVersionRange.IsExclusion
        {
            get
            {
                return ((IVersionRange)this).IsExclusion;
            }
        }
    }
}
