/*
 * Keeps four independent loaded flags, named for the site, applicant, description and details
 * tabs, which callers read and set directly. ResetTabPages clears all four together, and the
 * constructor calls it so every new instance starts with all flags false.
 */
using Welririx.Core;
namespace Welririx.CDR.Use
{
    public class TabPageState
    {
        private bool _SiteIsLoaded = false;
        private bool _ApplicantIsLoaded = false;
        private bool _DescriptionIsLoaded = false;
        private bool _DetailsIsLoaded = false;

        public TabPageState()
        {
            ResetTabPages();
        }

        public bool SiteIsLoaded
        {
            get
            {
                return _SiteIsLoaded;
            }
            set
            {
                _SiteIsLoaded = value;
            }
        }

        public bool ApplicantIsLoaded
        {
            get
            {
                return _ApplicantIsLoaded;
            }
            set
            {
                _ApplicantIsLoaded = value;
            }
        }

        public bool DescriptionIsLoaded
        {
            get
            {
                return _DescriptionIsLoaded;
            }
            set
            {
                _DescriptionIsLoaded = value;
            }
        }

        public bool DetailsIsLoaded
        {
            get
            {
                return _DetailsIsLoaded;
            }
            set
            {
                _DetailsIsLoaded = value;
            }
        }

        /// <summary>
        /// Lets a caller mark every tab as not loaded in one call, for example before the
        /// underlying record changes; it touches no other state.
        /// </summary>
        public void ResetTabPages()
        {
            _SiteIsLoaded = false;
            _ApplicantIsLoaded = false;
            _DescriptionIsLoaded = false;
            _DetailsIsLoaded = false;
        }
    }
}
