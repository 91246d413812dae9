/*
 * Declares a WCF service contract with one operation that maps a byte array to another.
 */
using System.Reflection;
using System.ServiceModel;
[System.Reflection.Obfuscation(Exclude=true,StripAfterObfuscation=false)]
[System.ServiceModel.ServiceContract]
public interface IByteTransformService {
    [System.Reflection.Obfuscation(Exclude=true,StripAfterObfuscation=false)]         [System.ServiceModel.OperationContract]
    byte[] Process(byte[] data);
}
