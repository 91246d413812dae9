/*
 * Names three places a key may come from: inbuilt, an external assembly, or HDD.
 */
namespace App.Licensing {
    /// <summary>
    /// Underlying values follow declaration order, starting at zero.
    /// </summary>
    internal enum KeyLocation {
        [System.Reflection.Obfuscation(Exclude=true,StripAfterObfuscation=false)]             Inbuilt,
        [System.Reflection.Obfuscation(Exclude=true,StripAfterObfuscation=false)]             ExternalAssembly,
        [System.Reflection.Obfuscation(Exclude=true,StripAfterObfuscation=false)]             HDD
    }
}
