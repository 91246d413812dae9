/*
 * Turns the state of the license held by LicenseService into display text and yes/no checks. Each
 * member fetches the license again through the same LicenseService accessor instead of keeping it,
 * so results follow whatever that accessor returns at call time. GetLicenseStatusText runs
 * IsTrialExpired first and builds an expiration message only when it is false. The remaining
 * members read entries from a keyed collection on the license and swallow lookup failures. All
 * shown text comes from ResourceStrings by index.
 */
using System;
using System.Runtime.CompilerServices;
using App.Licensing;
using w;

namespace App.Licensing2
{
    internal static class LicenseStatus
    {
        public const string NoneAvailableText = "None available";

        public const string FullLabel = "Full";

        public const string BasicLabel = "Basic";

        public const string AdvancedLabel = "Advanced";

        /// <summary>
        /// True when the import result equals GNBLIDHONKKGJPJMNBCLJNBKKNIIEEKGNBJPO; otherwise the
        /// result of AHHNOBFPHKLBMKODLLJKAGCIAJIBEFCFLJGH decides.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsTrialExpired() =>
        
        LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII().FJDCFMKGDFEBIJACHKHANJOBGNLEDIHOJGAO() == ImportResult.GNBLIDHONKKGJPJMNBCLJNBKKNIIEEKGNBJPO ||
        LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII().AHHNOBFPHKLBMKODLLJKAGCIAJIBEFCFLJGH();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BuildExpirationMessage(
            License b)
        {
            // When this resource flag is true, the three early checks are skipped and the date is
            // always computed from today.
            bool computeFromToday = ResourceStrings.bfu(32);
            if (!computeFromToday)
            {
                if (b.FJDCFMKGDFEBIJACHKHANJOBGNLEDIHOJGAO() == ImportResult.GMGKLAPAFNHKOHKGCPPJHGHLBPDLPFOJDBBI)
                    return ResourceStrings.bfv(8976) + b.NNAGBBHFNCAJNDGMHNGBIDMNMPGICDFHKLKF().ToString() + ResourceStrings.bfv(9010);
                if (b.MDKPCMMNBCFEOAFHFIECDFHAPMPGLPJIBFGG() && b.CMEEJOFCEEEHLNFBAIHJNGBFPEOHGECCCCCB())
                    return ResourceStrings.bfv(9134) + string.Format(ResourceStrings.bfv(9194), b.ExpirationDate);
                // The today-based date is used only when both license checks hold; otherwise the
                // fixed or count message below applies.
                computeFromToday = b.CMEEJOFCEEEHLNFBAIHJNGBFPEOHGECCCCCB() && b.OHJGONPCIJGFCKFHHKEIGDMMIMKEDABKMIMK();
            }

            if (computeFromToday)
            {
                DateTime expd = DateTime.Today;
                // Shifts today by the days left: with ExpirationDays 30 and a count of 12, the
                // date shown is today plus 18 days, and a count above ExpirationDays gives a past
                // date.
                DateTime m = expd.AddDays((double)(b.ExpirationDays - b.NNAGBBHFNCAJNDGMHNGBIDMNMPGICDFHKLKF()));
                return ResourceStrings.bfv(9134) + string.Format(ResourceStrings.bfv(9194), m.Date);
            }

            bool @if;
            // Repeats the IsTrialExpired test on the passed license, reaching
            // AHHNOBFPHKLBMKODLLJKAGCIAJIBEFCFLJGH only when CMEEJOFCEEEHLNFBAIHJNGBFPEOHGECCCCCB
            // is true.
            if (b.FJDCFMKGDFEBIJACHKHANJOBGNLEDIHOJGAO() == ImportResult.GNBLIDHONKKGJPJMNBCLJNBKKNIIEEKGNBJPO)
                @if = true;
            else if (!b.CMEEJOFCEEEHLNFBAIHJNGBFPEOHGECCCCCB())
                @if = false;
            else
                @if = b.AHHNOBFPHKLBMKODLLJKAGCIAJIBEFCFLJGH();

            if (@if)
                return ResourceStrings.bfv(9224);
            return ResourceStrings.bfv(9282) + b.NNAGBBHFNCAJNDGMHNGBIDMNMPGICDFHKLKF() + ResourceStrings.bfv(9378);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetLicenseStatusText()
        {
            // Gives an empty string instead of a message when IsTrialExpired holds.
            if (LicenseStatus.IsTrialExpired())
                return "";
            return LicenseStatus.BuildExpirationMessage(LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HasMatchingKey()
        {
            // Returns false at the first key whose text contains the resource substring, so an
            // empty collection yields true.
            for (int index = 0; index < LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII().IAFKNCCNCOOMJGCGKIDABCADOFNCJMCBOOFO().Count; index++)
            {
                if (LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII().IAFKNCCNCOOMJGCGKIDABCADOFNCJMCBOOFO().GetKey(index).ToString().Contains(ResourceStrings.bfv(9386)))
                    return false;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReadSettingOrDefault()
        {
            // Any exception from the lookup, or from ToString on a null entry, yields the fallback
            // text.
            try
            {
                return LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII().IAFKNCCNCOOMJGCGKIDABCADOFNCJMCBOOFO()[ResourceStrings.bfv(9392)].ToString();
            }
            catch
            {
                return ResourceStrings.bfv(9418);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsActivatedFlag()
        {
            try
            {
                string dg = (string)LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII().IAFKNCCNCOOMJGCGKIDABCADOFNCJMCBOOFO()[ResourceStrings.bfv(9430)];
                // The entry is lower-cased before the substring test, and a non-string entry
                // throws InvalidCastException, which is caught and gives false.
                if (dg != null && dg.ToLower().Contains(ResourceStrings.bfv(9444)))
                    return true;
            }
            catch
            {
            }
            return false;
        }

        internal static bool AlwaysEnabled() =>
        true;

        internal static bool NeverEnabled() =>
        false;
    }
}
