/*
 * Describes one licensing restriction: a display name, a landing page fixed to the purchase page,
 * and an optional predicate that decides whether the current user is restricted.
 * BrowseToLandingPage opens that page through OnlineServices.BrowseTo, so the same access gate
 * applies.
 */
using Prism.Runtime.Base.Tools;
using System;
using System.Runtime.CompilerServices;

namespace Prism.Runtime.Base.Online.Tools
{
    public class LicenseRestriction
    {
        public const string LandingPage_PurcahasePrism = "http://www.vendor.example/pricing?APP=PrismCubed";

        private string _name;
        private string _landingPage;

        private GenericReturnCallback<Boolean> _predicate;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LicenseRestriction(String name)
        {
            _landingPage = LandingPage_PurcahasePrism;

            // A null or empty name becomes "N/A", so Name is never null or empty.
            if (String.IsNullOrEmpty(name))
                name = "N/A";
            _name = name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LicenseRestriction(String name, GenericReturnCallback<Boolean> predicate)
            : this(name)
        {
            _predicate = predicate;
        }

        public String Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _name; }
        }

        public String LandingPage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _landingPage; }
        }

        public Boolean IsRestrictedUser
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _predicate != null && !_predicate(); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BrowseToLandingPage()
        {
            OnlineServices.BrowseTo(_landingPage);
        }
    }
}
