using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Licensing {
    internal partial class ActivationLicenseProvider : LicenseProvider {
        internal partial class BranchMachine {
            private sealed partial class StepRunner {
				[MethodImpl(MethodImplOptions.NoInlining)]
                public static BranchMachine Evaluate(BranchMachine value, BranchMachine modulus) {
                    if (modulus.DOLBLECFOMBIOKMMEFABBLPCNFJIEGKKEKLJ == 1u) {
                        return (BranchMachine)BHPIILEAHPLLEBNHNKBECGDPPDGPFPEHPGAF(value, modulus.GINOGFAAKCHALOEANECBDLEFHFGLMBFHECGA[0]);
                    }

                    BranchMachine[] coefficients = { (BranchMachine)0, (BranchMachine)1 };
                    var quotients = new BranchMachine[2];
                    BranchMachine[] remainders = { (BranchMachine)0, (BranchMachine)0 };
                    var step = 0;
                    var previous = modulus;
                    var current = value;
                    var reducer = new PIIOHCPKBGAKAFAKKCLHGGPMDMPFPPOPMHHJ(modulus);

                    while (current != 0u) {
                        if (step > 1) {
                            var next = reducer.DLONCABGNFIFIMJJCDNELGKHEBJFPCDICNMF(coefficients[0], coefficients[1] * quotients[0]);
                            coefficients[0] = coefficients[1];
                            coefficients[1] = next;
                        }

                        var division = LCOLCAFMKNAGLMNKMFIBALMAMHCOEAPDIEKE(previous, current);
                        quotients[0] = quotients[1];
                        quotients[1] = division[0];
                        remainders[0] = remainders[1];
                        remainders[1] = division[1];
                        previous = current;
                        current = division[1];
                        step++;
                    }

                    if (remainders[0] != 1u) {
                        throw new ArithmeticException(w.ResourceStrings.bfv(48428));
                    }

                    return reducer.DLONCABGNFIFIMJJCDNELGKHEBJFPCDICNMF(coefficients[0], coefficients[1] * quotients[0]);
                }

				[MethodImpl(MethodImplOptions.NoInlining)]
                public StepRunner() {
                    y.AppBootstrap.SLV0fFIsptsZtjvFft17();
                }
            }
        }

        internal struct FixedNameBuffer {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string Text;
        }

        internal struct NativeRecord {
            public IntPtr Handle;
            public FixedNameBuffer PrimaryBuffer;
            public FixedNameBuffer SecondaryBuffer;
            public int Flags;
        }

        internal struct AdapterAddressBlock {
            public IntPtr ReservedHandle;
            public int Attributes;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string FileName;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
            public string AlternateFileName;

            public uint CreationTime;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] Reserved;

            public int Size;
            public uint LastAccessTime;
            public uint LastWriteTime;
            public IntPtr ReservedPointer;
            public NativeRecord FirstLink;
            public NativeRecord SecondLink;
            public NativeRecord ThirdLink;
            public bool IsMarked;
            public NativeRecord FourthLink;
            public NativeRecord FifthLink;
            public int Width;
            public int Height;
        }

        [GeneratedCode("wsdl", "2.0.50727.42")]
        internal delegate void ActivateCompletedEventHandler(object sender, ActivateCompletedEventArgs e);
    }
}
