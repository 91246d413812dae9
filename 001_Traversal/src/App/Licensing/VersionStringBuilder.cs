/*
 * Builds a string under ActivationLicenseProvider.SyncRoot, calling bkr(false) before blm so that
 * no other code locking SyncRoot can run between the two calls.
 */
using System.Runtime.CompilerServices;
using Licensing;

namespace App.Licensing {
    internal class VersionStringBuilder {
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static string Build(bool option1, bool option2, bool option3, bool option4, bool option5, bool option6) {
            lock (ActivationLicenseProvider.SyncRoot) {
                ActivationLicenseProvider.bkr(false);
                // The arguments are reordered from the parameter list: option2 is passed fourth,
                // after option3 and option4.
                return ActivationLicenseProvider.blm(option1, option3, option4, option2, option5, option6);
            }
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        public VersionStringBuilder() {
            y.AppBootstrap.SLV0fFIsptsZtjvFft17();
        }
    }
}
