/*
 * Holds an integer key, starting at 1, together with an ApplicationSiteOption, both exposed as
 * plain read/write properties with no checks.
 */
using Welririx.CDR;

namespace Welririx.CDR.Use
{
    public class SiteStruct
    {
        /// <summary>
        /// A new instance reports 1, not 0, until Key is set.
        /// </summary>
        private int _Key = 1;
        private ApplicationSiteOption _SiteOption;

        public SiteStruct()
        {
        }

        public int Key
        {
            get
            {
                return _Key;
            }
            set
            {
                _Key = value;
            }
        }

        public ApplicationSiteOption SiteOption
        {
            get
            {
                return _SiteOption;
            }
            set
            {
                _SiteOption = value;
            }
        }
    }
}
