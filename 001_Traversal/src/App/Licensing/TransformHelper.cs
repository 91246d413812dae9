/*
 * Wraps a keyed byte transform in one static call and offers two fixed boolean results.
 */
using System.Runtime.CompilerServices;
using r.df;
namespace App.Licensing {
    internal class TransformHelper {
        /// <summary>
        /// A new dj is built from the key on every call, so no state carries between calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]         public static byte[] ApplyKeyedTransform(string  key,byte[] data) {
            dj transform = new dj(key);
            return transform.bsp(data);
        }
        /// <summary>
        /// The constructor only runs the bootstrap call; the class holds no fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]         public TransformHelper() {
            y.AppBootstrap.SLV0fFIsptsZtjvFft17();
        }
        internal static bool IsAlwaysEnabled() {
            return true;
        }
        internal static bool IsNeverEnabled() {
            return false;
        }
    }
}
