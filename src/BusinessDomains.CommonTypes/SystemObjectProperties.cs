/*
 * Declares how a system object is identified: by its system id together with its mnemonic.
 */
namespace Reliable.BusinessDomains.SystemObjectProperties
{
    public interface ISystemObjectIdentity
    {
        int SystemId { get; }

        string Mnemonic { get; }
    }
}
