/*
 * Marker attribute for one class or struct, not inherited; its constructor does nothing but call
 * SLV0fFIsptsZtjvFft17.
 */
using System;
using System.Runtime.CompilerServices;

namespace Markers {
    [AttributeUsage(AttributeTargets.Struct | AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    internal sealed class ProtectedAttribute : Attribute {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProtectedAttribute() {
            y.AppBootstrap.SLV0fFIsptsZtjvFft17();
        }
    }
}
