/*
 * Static accessors for the current license and its record; each call asks LicenseService again, so
 * nothing is cached here.
 */
namespace App.Licensing {
    internal static class LicenseProvider {

        public static License License {
            // NoInlining keeps this getter a separate call frame instead of being inlined by the
            // JIT.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return LicenseService.GetCurrentLicense(); }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ImportResult GetLicenseRecord()
        {
            return LicenseService.GetCurrentLicense().GetLicenseRecord();
        }
    }
}
