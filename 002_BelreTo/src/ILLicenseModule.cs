/*
 * The static constructor Base64-encodes the public key token of the assembly holding a type
 * resolved by handle and passes it with a second string through d.ay.awr. When the result differs
 * from a fixed string, it loops forever calling d.ay.ce4DmfsmSrOT856tDgfrkMb, so type
 * initialization never completes.
 */
using System;
using System.Runtime.CompilerServices;

internal class ILLicenseModule
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ILLicenseModule()
    {
        f.bc.SLV0fFIsptsZtjvFft17();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static ILLicenseModule()
    {
        if (d.ay.awr(Convert.ToBase64String(Type.GetTypeFromHandle(i.bd.e53w34m968awCm9P85taUZe(33554531)).Assembly.GetName().GetPublicKeyToken()), "\u00871") != "Bqp2scN87AVX7cBsctTEuwG2OsW8NYaT0X1NLcVw8x0=")
        {
            for (; ; )
            {
                d.ay.ce4DmfsmSrOT856tDgfrkMb();
            }
        }
    }
    
    internal static bool AlwaysTrue()
    {
        return true;
    }

    internal static bool AlwaysFalse()
    {
        return false;
    }

}
