// Stand-in for the frame application's interface definitions (namespace PWID), which can't be had
// here. It holds only the members that the plug-in implements or calls and that stubs/Frame calls;
// the enums hold only the values that the code names.
using System;
using System.Drawing;

namespace PWID
{
    public enum PACTwareEnumObjectTyp { PW_DEV_DEVICE, Addin, PACTwareProject }
    public enum PACTwareEnumLogTyp { Info, Error, Trace }
    public enum PACTwareEnumMessageTypes { Information, PW_MESSAGE_ERROR }
    public enum PACTwareEnumMessageReturn { OK }
    public enum PACTwareEnumUserinterfaceType { Undefined, HelpAbout }
    public enum PACTwareEnumMenuTyp { Metamenu }
    public enum PACTwareEnumAddinTyp { GUI }
    public enum PACTwareEnumDeviceUseCase { Field_Device, Other_Device, User_Profibus, User_Profibus_Class_1 }
    public enum PACTwareEnumNodeOnlineState { PACTwareOnlineNotConnected, PACTwareOnlineConnected }
    public enum PACTwareEnumNodeChangeState { PACTwareUnChanged, PACTwareChangeActiveNotValid, PACTwareChangeNotActiveNotValid }
    public enum PACTwareEnumProjectNodeTyp { Undefined, PACTwareNodeProject }
    public enum PACTwareEnumDeviceChangeState { PACTwareDeviceUnchanged }
    public enum PACTwareEnumProjectNodeState { PACTwareLocked }
    public enum PACTwareEnumNodeFunction { PACTwareCancelSupported, PACTwareAsynchron_Supported }

    public delegate void ProjectNodeActionEventHandler(IPACTwareProjectNode sender, EventArgs e);
    public delegate void OnExchangeProjectNodeEventHandler(IPACTwareProjectNode prjnod, IPACTwareCatalogueNode cataloguenod, string refid);

    public interface IPACTwareDescriptor
    {
        string id { get; }
        PACTwareEnumObjectTyp typ { get; }
        string version { get; }
    }

    public interface IPACTwareInfomation
    {
        string Name { get; }
    }

    public interface IPACTwareKernel
    {
        IPACTwareProject Project();
        IPACTwareCatalogueNodeCollection Catalogue();
        IPACTwareDatabase Database();
        IPACTwareUIKernel UserInterface();
        IPACTwareProjectNode SelectedProjectNode { get; set; }
    }

    public interface IPACTwareKernel3 { }

    public interface IPACTwareKernelInt
    {
        IPACTwareDeviceCollection DeviceObjects();
    }

    public interface IPACTwareDeviceCollection
    {
        IPACTwareDevice Item(object index);
        int Count { get; }
    }

    public interface IPACTwareAction
    {
        bool AddEventSink(IPACTwareActionEvents sink);
        bool RemoveEventSink(IPACTwareActionEvents sink);
    }

    public interface IPACTwareActionEvents
    {
        bool ScanDeviceCatalogueValid();
        void OnOpenProject(bool success);
        void OnChangeState(string id, bool state);
        void OnNewProject(bool success);
        void OnSaveProject();
        void OnScanDeviceCatalgue(bool success);
    }

    public interface IPACTwareErrorHandler
    {
        void Add(object sender, string text);
    }

    public interface IPACTwareLog
    {
        void Add(object sender, PACTwareEnumLogTyp typ, string text);
    }

    public interface IPACTwareDatabase
    {
        void AddPersistentObject(IPACTwarePersistentData obj);
        void RemovePersistentObject(IPACTwarePersistentData obj);
    }

    public interface IPACTwareProject
    {
        IPACTwareProjectNodeCollection Collection { get; }
    }

    public interface IPACTwareProject3
    {
        void TriggerProjectChange();
    }

    public interface IPACTwareProjectNodeCollection
    {
        IPACTwareProjectNode Item(object index);
        int Count { get; }
    }

    public interface IPACTwareCatalogueNodeCollection
    {
        IPACTwareCatalogueNode Item(object index);
        int Count { get; }
    }

    public interface IPACTwareUIKernel
    {
        int Language { get; }
        IPACTwareKernel PACTwareKernel();
        bool AddEventSink(IPACTwareUIKernelEvents sink);
        bool RemoveEventSink(IPACTwareUIKernelEvents sink);
        PACTwareEnumMessageReturn ShowMessageBox(object owner, string text, string caption, PACTwareEnumMessageTypes typ);
        void ShowModalWindow(IPACTwareDescriptor source, PACTwareEnumUserinterfaceType typ, string typinfo);
    }

    public interface IPACTwareUIKernel3 { }

    public interface IPACTwareUIKernel4
    {
        bool AddEventSink4(IPACTwareUIKernelEvents4 sink);
        bool RemoveEventSink4(IPACTwareUIKernelEvents4 sink);
    }

    public interface IPACTwareWindowCollection { }

    public interface IPACTwareGUIThreadInvoker
    {
        object BeginInvoke(Delegate method, params object[] args);
    }

    public interface IPACTwareUIKernelEvents
    {
        void OnInitialisedFinished();
        void OnShowProgressWindow(string seqid, IPACTwareWindow wnd);
        void OnShowDeviceMenu(string seqid, IPACTwareMenuItem item);
        void OnShowModalWindow(string seqid, IPACTwareWindow wnd);
        void OnShowWindow(string seqid, IPACTwareWindow wnd);
    }

    public interface IPACTwareUIKernelEvents4
    {
        void OnSingleInstanceReloaded(string instancecmdline);
    }

    public interface IPACTwareWindow
    {
        string Caption { get; set; }
    }

    public interface IPACTwareControlEvents
    {
        void OnUnload();
    }

    public interface IPACTwareControl
    {
        bool Initialise(IPACTwareControlEvents eventsink, IPACTwareDescriptor srcobj, PACTwareEnumUserinterfaceType typ, string typinfo);
        bool Unload();
        int Language { get; set; }
    }

    public interface IPACTwareControlInformation
    {
        string GetUserInterfaceProgId(PACTwareEnumUserinterfaceType typ, string typinfo);
    }

    public interface IPACTwareMenu
    {
        void Add(IPACTwareMenuItem item);
        int Count { get; }
        IPACTwareMenuItem Item(int index);
    }

    public interface IPACTwareMenuItem
    {
        string Text { get; }
        bool Enabled { get; }
        PACTwareEnumUserinterfaceType Typ { get; }
        string Typinfo { get; }
    }

    public interface IPACTwareAddinKernel
    {
        bool Initialise(IPACTwareUIKernel kernel);
        bool Unload();
        int Language { get; set; }
        IPACTwareMenu GetMenu(PACTwareEnumMenuTyp typ, IPACTwareProjectNode node);
        string StartApplication(PACTwareEnumUserinterfaceType typ, string typinfo);
        bool TerminateApplication(string refid);
        PACTwareEnumAddinTyp Typ { get; }
    }

    public interface IPACTwareDevice
    {
        bool AddEventSink(IPACTwareDeviceEvents sink);
        bool RemoveEventSink(IPACTwareDeviceEvents sink);
        bool GetCatalogueNodes();
        bool CreateNode(IPACTwareProjectNode parent, IPACTwareProjectNode clipboard, IPACTwareCatalogueNode cataloguenode);
        bool DeleteNode(IPACTwareProjectNode node, bool deletepermanent);
        bool MoveNode(IPACTwareProjectNode node, IPACTwareProjectNode newparentnode);
        int Language { get; set; }
    }

    public interface IPACTwareDevice2
    {
        bool AddEventSink(IPACTwareDeviceEvents2 sink);
        bool RemoveEventSink(IPACTwareDeviceEvents2 sink);
        bool ExchangeProjectNode(IPACTwareProjectNode prjnod, IPACTwareCatalogueNode cataloguenod, string refid);
        event OnExchangeProjectNodeEventHandler OnExchangeProjectNode;
    }

    public interface IPACTwareDeviceInt
    {
        bool Initialise(IPACTwareKernel kernel);
        void Terminate();
        IPACTwareCatalogueNode CreateCatalogueNodeFromBlob(string data);
        bool CreateNodeFromBlob(IPACTwareDescriptor parentnode, string data);
        string CreateNodeFromClipboardBlob(IPACTwareDescriptor parentnode, string data);
    }

    public interface IPACTwareDeviceInt2
    {
        string CreateNodeFromClipboardBlob(IPACTwareDescriptor parentnode, string data, bool rootnode);
    }

    public interface IPACTwareDeviceEvents
    {
        void OnGetCatalogueNodes(IPACTwareCatalogueNodeCollection nodes);
        void OnCreateNode(IPACTwareProjectNode node);
        void OnDeleteNode(IPACTwareProjectNode node);
    }

    public interface IPACTwareDeviceEvents2
    {
        void OnCreateNode(IPACTwareProjectNode parent, IPACTwareProjectNode node, bool success);
        void OnDeleteNode(IPACTwareProjectNode node, bool success);
    }

    public interface IPACTwareProtocol
    {
        string Id { get; }
        string Name { get; }
    }

    public interface IPACTwareProtocolCollection
    {
        IPACTwareProtocol Item(int index);
        int Count { get; }
    }

    public interface IPACTwarePersistentData
    {
        bool LockData();
        bool UnlockData();
        IPACTwareDescriptor ParentNode { get; }
        string GetData();
        void SetData(string data);
        bool Changed { get; }
    }

    public interface IPACTwareCatalogueNode
    {
        string Name { get; }
        string Vendor { get; }
        string Description { get; }
        string Group { get; }
        string DeviceTypeid { get; }
        bool PrivateNode { get; }
        bool Visible { get; set; }
        int Language { get; set; }
        Icon Icon { get; }
        IPACTwareDevice DeviceObject { get; }
        IPACTwareProtocolCollection RequiredProtocols { get; }
        IPACTwareProtocolCollection SupportedProtocols { get; }
        bool UseCaseSupported(PACTwareEnumDeviceUseCase usecase);
        bool SetPersistentData(IPACTwareDescriptor Descriptor, string data);
        string GetPersistentData(IPACTwareDescriptor Descriptor);
        bool AddEventSink(IPACTwareCatalogueNodeEvents sink);
        bool RemoveEventSink(IPACTwareCatalogueNodeEvents sink);
    }

    public interface IPACTwareCatalogueNodeEvents
    {
        void OnChange(IPACTwareCatalogueNode node);
        void OnVisible(IPACTwareCatalogueNode node, bool visible);
    }

    public interface IPACTwareProjectNode
    {
        IPACTwareProjectNodeCollection Parents { get; }
        IPACTwareProjectNodeCollection Childs { get; }
        bool AddObjectCallbackObserver(object sink);
        bool RemoveObjectCallbackObserver(object sink);
        IPACTwareCatalogueNode CatalogueObject { get; }
        string GetPersistentData(IPACTwareDescriptor Descriptor);
        bool SetPersistentData(IPACTwareDescriptor Descriptor, string data);
        string Comment { get; }
        bool Loaded { get; }
        bool ForceLoad();
        PACTwareEnumNodeChangeState ChangeState { get; }
        bool Visible { get; set; }
        string Tagname { get; }
        PACTwareEnumProjectNodeTyp Typ { get; }
        string Caption { get; }
        string GetPrintStream(PACTwareEnumUserinterfaceType type, string typinfo);
        object ObjectPointer { get; }
        DateTime ChangeDate { get; }
        DateTime CreationDate { get; }
        PACTwareEnumNodeOnlineState OnlineState { get; }
        bool AddEventSink(IPACTwareProjectNodeEvents sink);
        bool RemoveEventSink(IPACTwareProjectNodeEvents sink);
        Icon Icon { get; }
        string DeviceName { get; }
        string SortKey { get; set; }
        bool PrivateDialogsEnabled { get; set; }
        object GetObjectPointer();
        void ReleaseObjectPointer();
        event ProjectNodeActionEventHandler OnDeviceNameChanged;
        event ProjectNodeActionEventHandler OnSortKeyChanged;
        event ProjectNodeActionEventHandler OnPrivateDialogsEnabledChanged;
    }

    public interface IPACTwareProjectNode3
    {
        bool AddEventSink3(IPACTwareProjectNodeEvents3 sink);
        bool RemoveEventSink3(IPACTwareProjectNodeEvents3 sink);
        string Address { get; }
        object GetObjectPointer();
        void ReleaseObjectPointer();
        PACTwareEnumDeviceChangeState DeviceChangeState { get; }
        PACTwareEnumProjectNodeState ProjectNodeState { get; }
        bool SetTagname(string tagname);
    }

    public interface IPACTwareProjectNodeEvents
    {
        void OnOnlineState(IPACTwareProjectNode node, PACTwareEnumNodeOnlineState state);
        void OnChangeState(IPACTwareProjectNode node, PACTwareEnumNodeChangeState state);
        void OnCaption(IPACTwareProjectNode node, string caption);
    }

    public interface IPACTwareProjectNodeEvents3
    {
        void OnAddress(IPACTwareProjectNode node, string oldaddress, string newaddress);
        void OnSetTagname(IPACTwareProjectNode node, string oldtagname, string newtagname, bool success);
    }

    public interface IPACTwareProjectNodeInt
    {
        bool Connect();
        bool Disconnect();
        bool Cancel();
        object FunctionAvailable(PACTwareEnumNodeFunction typ);
        IPACTwareDevice DeviceObject { get; }
        bool StartProjectDownload();
        bool Download();
        bool EndProjectDownload();
        bool Upload();
        string StartApplication(PACTwareEnumUserinterfaceType typ, string typinfo);
        object TerminateApplication(string refid);
        IPACTwareMenu GetMenu(PACTwareEnumMenuTyp type);
        object AddEventSink(IPACTwareProjectNodeIntEvents sink);
        object RemoveEventSink(IPACTwareProjectNodeIntEvents sink);
    }

    public interface IPACTwareProjectNodeIntEvents
    {
        void OnConnect(string systemtag);
        void OnDisConnect(string systemtag);
    }

    public interface IPACTwareProjectNodeIntEvents2
    {
        void OnConnect(string systemtag, bool success);
        void OnDisConnect(string systemtag, bool success);
    }

    public interface IPACTwareProjectNodeTopology
    {
        void OnAddChild(IPACTwareProjectNode node);
        void OnRemoveChild(IPACTwareProjectNode node);
        bool AddChildValid(IPACTwareCatalogueNode node);
        bool RemoveChildValid(IPACTwareProjectNode node);
    }
}
