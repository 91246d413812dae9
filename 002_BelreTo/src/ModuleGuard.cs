/*
 * Runs the same kind of check as ILLicenseModule in its static constructor, with a different type
 * handle and expected string. A mismatch makes it loop forever, so the type never finishes
 * initializing.
 */
using System;
using System.Runtime.CompilerServices;

internal class ModuleGuard
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    static ModuleGuard()
    {
        if (d.ay.awr(Convert.ToBase64String(Type.GetTypeFromHandle(i.bd.e53w34m968awCm9P85taUZe(33554530)).Assembly.GetName().GetPublicKeyToken()), "\u00870") != "exjLYz8MnyBPYfAMkHLtDUX4GGzZCfukDdbyqjQO5Nc=")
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
