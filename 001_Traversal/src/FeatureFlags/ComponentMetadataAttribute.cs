/*
 * Declares an attribute that carries three flags and a description, each kept in its own backing
 * field and read or written through a property with no extra logic. It may be applied many times
 * to the same target, on assemblies, types, members, parameters and delegates, and is not
 * inherited by derived members.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace FeatureFlags {
    [ComVisible(true)]
    [AttributeUsage(
        AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum |
        AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event |
        AttributeTargets.Interface | AttributeTargets.Parameter | AttributeTargets.Delegate, AllowMultiple = true, Inherited = false)]
    internal sealed class ComponentMetadataAttribute : Attribute {
        /// <summary>
        /// No constructor takes these values, so they stay false or null unless set by a named
        /// argument where the attribute is applied.
        /// </summary>
        private bool enabled;
        private bool required;
        private bool hidden;
        private string description;

        public bool Enabled {
			[MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return enabled;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
            set {
                enabled = value;
            }
        }

        public bool Required {
			[MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return required;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
            set {
                required = value;
            }
        }

        public string Description {
			[MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return description;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
            set {
                description = value;
            }
        }

        public bool Hidden {
			[MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return hidden;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
            set {
                hidden = value;
            }
        }
    }
}
