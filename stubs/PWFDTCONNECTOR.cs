// Stand-in for the FDT connector interface (namespace PWFDTCONNECTOR), which can't be had here. It
// holds only the members that clsTCIProjectNode implements.
using PWID;

namespace PWFDTCONNECTOR
{
    public interface IPWFDTConnector
    {
        object GetCommunicationParent(IPACTwareProjectNode node);
        string GetUserInterfaceProgId(IPACTwareProjectNode node, PACTwareEnumUserinterfaceType typ, string typinfo);
        IPACTwareMenu GetMenu(IPACTwareProjectNode node, PACTwareEnumMenuTyp type);
        string GetCaption(IPACTwareProjectNode node, string text);
        void AddNode(IPACTwareProjectNode node, bool fromdatabase);
    }
}
