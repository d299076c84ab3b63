// Stand-in for the FDT 1.x interop types (namespace Jigfdt.Fdt100), which can't be had here. It holds
// only the members that the plug-in implements or calls and that stubs/Frame implements.
namespace Jigfdt.Fdt100
{
    public interface IFdtCommunicationEvents { }

    public interface IFdtCommunication
    {
        void Abort(string fieldbusFrame);
        bool ConnectRequest(IFdtCommunicationEvents callBack, string invokeId, string protocolId, string fieldbusFrame);
        bool DisconnectRequest(string invokeId, string fieldbusFrame);
        string GetSupportedProtocols();
        bool SequenceBegin(string fieldbusFrame);
        bool SequenceEnd(string fieldbusFrame);
        bool SequenceStart(string fieldbusFrame);
        bool TransactionRequest(string invokeId, string fieldbusFrame);
    }

    public interface IDtmParameter
    {
        string GetParameters(string parameterPath);
        bool SetParameters(string parameterPath, string xmlDocument);
    }
}
