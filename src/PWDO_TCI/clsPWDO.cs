/*
 * Acts as the TCI device component loaded by a PACTware kernel: it offers one catalogue node,
 * creates and deletes the single TCI project node, and keeps registry entries under the TCI
 * DP-Devices key in step with the device catalogue. Initialise must run first, because it stores
 * the kernel and UI-kernel references that node creation, variable updates and GUI-thread
 * callbacks rely on, and it subscribes this object to the kernel's action events. Node creation
 * and deletion run synchronously, and their outcome is then posted to the GUI thread, which walks
 * both sink collections. The bus address and comm-server ProgID set through UpdateTCIVariables are
 * passed to each project node that CreateNode builds. Terminate hands off to Dispose, which
 * unsubscribes from the kernel.
 */
namespace PWDO_TCI
{
    using Microsoft.Win32;
    using PWCommon;
    using PWID;
    using PWUtil4;
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class clsPWDO : clsPWBase, IPACTwareDevice, IPACTwareDevice2, IPACTwareDeviceInt, IPACTwareDeviceInt2, IPACTwareActionEvents
    {
        /// <summary>
        /// Holds the PLC name from the last description. It stays empty until UpdateTCIVariables
        /// receives a non-null description, and it is passed to each new project node.
        /// </summary>
        private string m_BusAddress = "";
        /// <summary>
        /// This list is handed to IPACTwareDeviceEvents sinks by GetCatalogueNodes. It is empty
        /// until SetTciAddinLoadState(true) puts m_CatNode in it.
        /// </summary>
        private clsCatalogueNodeCollection m_CatNodeCol;
        /// <summary>
        /// This is the only catalogue node the device offers. CreateNode also uses it in place of
        /// the caller's catalogue node when it restores a node from persistent data.
        /// </summary>
        private clsTCICatalogueNode m_CatNode;
        /// <summary>
        /// Created in Initialise with the kernel and disposed in Dispose.
        /// </summary>
        private clsCatogueUpdateObserver m_CatUpdateObserver;
        /// <summary>
        /// Holds sinks registered through IPACTwareDevice, keyed by their descriptor id. They are
        /// told about catalogue lists, node creation and node deletion.
        /// </summary>
        private clsCollection m_CallbackCol;
        /// <summary>
        /// Holds sinks registered through IPACTwareDevice2, keyed the same way. They receive
        /// creation and deletion notices together with a success flag.
        /// </summary>
        private clsCollection m_Callback2Col;
        /// <summary>
        /// Holds the CommServerProgId from the last description. Like the bus address, it is passed
        /// to new project nodes.
        /// </summary>
        private string m_CommObjectProgId = "";
        /// <summary>
        /// Holds the LCID last set through the Language property.
        /// </summary>
        private int m_Language;
        private clsLanguage m_MainLanguage;
        private clsPACTware m_PACTware;
        /// <summary>
        /// Null when the UI kernel does not implement IPACTwareUIKernel3, because Initialise sets
        /// it with an 'as' cast.
        /// </summary>
        private IPACTwareUIKernel3 m_PWPOUiKernel3;
        /// <summary>
        /// Comes from kernel.UserInterface() in Initialise. Its IPACTwareGUIThreadInvoker side
        /// posts every sink notification, so it must be set before nodes are created or deleted.
        /// </summary>
        private IPACTwareUIKernel m_PWPOUiKernel;
        /// <summary>
        /// Holds the kernel given to Initialise. Its project and catalogue are read when nodes are
        /// created, when variables are pushed and when the registry is rebuilt.
        /// </summary>
        private IPACTwareKernel m_PWBO;
        /// <summary>
        /// Null when the kernel does not implement IPACTwareKernel3, because it is also set with an
        /// 'as' cast.
        /// </summary>
        private IPACTwareKernel3 m_PWBO3;
        private IPACTwareWindowCollection m_PWPOWindowCol;
        /// <summary>
        /// Holds the last description given to UpdateTCIVariables. CreateNode applies it to each
        /// node it makes.
        /// </summary>
        private clsTPFDescription m_TpfDesc;
        /// <summary>
        /// Set by SetTciAddinLoadState. The registry rebuild after a catalogue scan runs only while
        /// it is true.
        /// </summary>
        private bool m_TCIAddinLoaded;

        /// <summary>
        /// Builds the language object, the single catalogue node and the empty collections up
        /// front. The kernel references stay null until Initialise runs.
        /// </summary>
        public clsPWDO()
        {
            this.m_PACTware = new clsPACTware();
            this.m_MainLanguage = new clsLanguage(this.m_PACTware, "PWTCILNG", "PWTCIENG.CHM", "", "", 0);
            this.m_CatNode = new clsTCICatalogueNode(this);
            this.m_CatNodeCol = new clsCatalogueNodeCollection();
            this.m_CallbackCol = new clsCollection();
            this.m_Callback2Col = new clsCollection();
        }
        /// <summary>
        /// Managed parts are released only when disposing is true, but every reference is cleared
        /// in both cases. Returns true when all steps finish, or false if one throws, after the
        /// error has been shown.
        /// </summary>
        protected override bool Dispose(bool disposing)
        {
            bool flag = false;
            try
            {
                modDebug.TraceIn();
                if (disposing)
                {
                    if (this.m_CatNode != null)
                    {
                        this.m_CatNode.Dispose();
                    }
                    if (this.m_CatUpdateObserver != null)
                    {
                        this.m_CatUpdateObserver.Dispose();
                    }
                    // Undoes the AddEventSink made in Initialise, so the kernel stops sending
                    // action events to a disposed object.
                    if (this.m_PWBO != null)
                    {
                        ((IPACTwareAction) this.m_PWBO).RemoveEventSink(this);
                    }
                    PWCommon.modDebug.Dispose();
                }
                this.m_CatNode = null;
                this.m_CatNodeCol = null;
                this.m_CallbackCol = null;
                this.m_Callback2Col = null;
                this.m_PWPOUiKernel3 = null;
                this.m_PWPOUiKernel = null;
                this.m_PWBO = null;
                this.m_PWBO3 = null;
                this.m_PWPOWindowCol = null;
                this.m_TpfDesc = null;
                flag = true;
                PWCommon.modDebug.TraceOut();
            }
            catch (System.Exception exception)
            {
                PWCommon.modDebug.ShowExeption(exception);
            }
            return flag;
        }

        /// <summary>
        /// Runs on the GUI thread, or inline when posting fails, and hands m_CatNodeCol to each
        /// IPACTwareDeviceEvents sink. Once the object is disposed, nothing is sent.
        /// </summary>
        private void DoGetCatalogueNodesCallback()
        {
            try
            {
                IPACTwareDeviceEvents events;
                modDebug.TraceIn();
                if (!base.IsDisposed)
                {
                    clsCollection collection = (clsCollection) this.m_CallbackCol.Clone();
                    // Collection indices run from 1 to Count inclusive.
                    int index = 1;
                    while (true)
                    {
                        if (index > collection.Count)
                        {
                            break;
                        }
                        // Entries that do not implement IPACTwareDeviceEvents are skipped without
                        // raising an error.
                        events = collection.Item(index, null) as IPACTwareDeviceEvents;
                        if (events != null)
                        {
                            events.OnGetCatalogueNodes(this.m_CatNodeCol);
                        }
                        index++;
                    }
                }
                modDebug.TraceOut();
            }
            catch (System.Exception exception)
            {
                modDebug.ShowExeption(exception);
            }
        }

        /// <summary>
        /// CreateNode posts this with the new node and the success flag. IPACTwareDeviceEvents
        /// sinks get only the node, so on failure they see OnCreateNode(null).
        /// IPACTwareDeviceEvents2 sinks get null, the node and the flag.
        /// </summary>
        private void DoOnCreateNode(IPACTwareProjectNode node, bool success)
        {
            try
            {
                IPACTwareDeviceEvents events;
                IPACTwareDeviceEvents2 events2;
                modDebug.TraceIn();
                if (!base.IsDisposed)
                {
                    clsCollection collection = (clsCollection) this.m_CallbackCol.Clone();
                    clsCollection collection2 = (clsCollection) this.m_Callback2Col.Clone();
                    int index = 1;
                    while (true)
                    {
                        if (index > collection.Count)
                        {
                            break;
                        }
                        events = collection.Item(index, null) as IPACTwareDeviceEvents;
                        if (events != null)
                        {
                            events.OnCreateNode(node);
                        }
                        index++;
                    }
                    // A second pass walks the IPACTwareDevice2 sinks in the same 1-based way.
                    int index2 = 1;
                    while (true)
                    {
                        if (index2 > collection2.Count)
                        {
                            break;
                        }
                        events2 = collection2.Item(index2, null) as IPACTwareDeviceEvents2;
                        if (events2 != null)
                        {
                            events2.OnCreateNode(null, node, success);
                        }
                        index2++;
                    }
                }
                modDebug.TraceOut();
            }
            catch (System.Exception exception)
            {
                modDebug.ShowExeption(exception);
            }
        }

        /// <summary>
        /// DeleteNode posts this with the node, which is already disposed when success is true, or
        /// null when the argument was not a TCI node. Both sink groups receive it, and only the
        /// second group also gets the flag.
        /// </summary>
        private void DoOnDeleteNode(IPACTwareProjectNode node, bool success)
        {
            try
            {
                IPACTwareDeviceEvents events;
                IPACTwareDeviceEvents2 events2;
                modDebug.TraceIn();
                if (!base.IsDisposed)
                {
                    clsCollection collection = (clsCollection) this.m_CallbackCol.Clone();
                    clsCollection collection2 = (clsCollection) this.m_Callback2Col.Clone();
                    int index = 1;
                    while (true)
                    {
                        if (index > collection.Count)
                        {
                            break;
                        }
                        events = collection.Item(index, null) as IPACTwareDeviceEvents;
                        if (events != null)
                        {
                            events.OnDeleteNode(node);
                        }
                        index++;
                    }
                    int index2 = 1;
                    while (true)
                    {
                        if (index2 > collection2.Count)
                        {
                            break;
                        }
                        events2 = collection2.Item(index2, null) as IPACTwareDeviceEvents2;
                        if (events2 != null)
                        {
                            events2.OnDeleteNode(node, success);
                        }
                        index2++;
                    }
                }
                modDebug.TraceOut();
            }
            catch (System.Exception exception)
            {
                modDebug.ShowExeption(exception);
            }
        }

        /// <summary>
        /// These signatures match DoOnCreateNode, DoOnDeleteNode and DoGetCatalogueNodesCallback so
        /// those methods can be posted through IPACTwareGUIThreadInvoker.BeginInvoke.
        /// </summary>
        private delegate void DelegateOnCreateNode(IPACTwareProjectNode node, bool success);

        private delegate void DelegateOnDeleteNode(IPACTwareProjectNode node, bool success);

        private delegate void DelegateOnGetCatalogueNodes();

        /// <summary>
        /// Shared by the catalogue, blob and clipboard-blob entry points. id is cleared first and
        /// set to the new node's descriptor id only on success. The outcome is posted to sinks
        /// whether or not a node was made.
        /// </summary>
        private bool CreateNode(IPACTwareProjectNode parent, IPACTwareProjectNode clipboard, IPACTwareCatalogueNode cataloguenode, string persistentdata, ref string id)
        {
            bool flag = false;
            try
            {
                clsTCIProjectNode node = null;
                modDebug.TraceIn();
                id = "";
                flag = !base.IsDisposed;
                if (flag)
                {
                    // Only one TCI project node may exist: finding any clsTCIProjectNode in the
                    // project shows error message 103 and aborts.
                    IPACTwareProjectNodeCollection collection = this.m_PWBO.Project().Collection;
                    int index = 1;
                    while (true)
                    {
                        if (index > collection.Count)
                        {
                            break;
                        }
                        if (collection.Item(index) is clsTCIProjectNode)
                        {
                            modMessage.ShowMessage(this.m_MainLanguage, this.m_PWPOUiKernel, modMessage.MSG_ONLY_ONE_TCI_OBJECT, PWID.PACTwareEnumMessageTypes.PW_MESSAGE_ERROR, "");
                            flag = false;
                            break;
                        }
                        index++;
                    }
                }
                if (flag)
                {
                    // Non-empty persistent data means a restore: the clipboard is dropped, this
                    // device's catalogue node is used, and parent is not checked. With empty data,
                    // a clipboard or catalogue node is needed and parent must be null. For
                    // example, parent null, clipboard null and a catalogue node passes, while any
                    // non-null parent fails.
                    if (persistentdata != "")
                    {
                        clipboard = null;
                        cataloguenode = this.m_CatNode;
                    }
                    else if (((clipboard == null) && (cataloguenode == null)) || (parent != null))
                    {
                        flag = false;
                    }
                }
                if (flag)
                {
                    // A node is built only when clipboard is null. Otherwise node stays null and
                    // the next line sets flag to false.
                    if (clipboard == null)
                    {
                        node = new clsTCIProjectNode(cataloguenode, this, this.m_BusAddress, this.m_CommObjectProgId, persistentdata);
                    }
                    flag = node != null;
                    if (flag)
                    {
                        // Pushes the stored description into the new node before its id is read.
                        node.UpdateTCIVariables(this.m_TpfDesc);
                        id = ((IPACTwareDescriptor) node).id;
                    }
                }
                // The argument order must match DelegateOnCreateNode. Posting happens after flag
                // is settled, so sinks see the same result the caller gets.
                object[] args = new object[] { node, flag };
                ((IPACTwareGUIThreadInvoker) this.m_PWPOUiKernel).BeginInvoke(new DelegateOnCreateNode(this.DoOnCreateNode), args);
                modDebug.TraceOut();
            }
            catch (System.Exception exception)
            {
                modDebug.ShowExeption(exception);
            }
            return flag;
        }

        /// <summary>
        /// Keeps the PLC name and ProgID for nodes created later and passes the description to the
        /// existing TCI node. A null description clears both strings, but it is still stored and
        /// passed on.
        /// </summary>
        internal void UpdateTCIVariables(clsTPFDescription tpfdesc)
        {
            try
            {
                modDebug.TraceIn();
                if (!base.IsDisposed)
                {
                    IPACTwareProjectNodeCollection collection = this.m_PWBO.Project().Collection;
                    clsTCIProjectNode node = null;
                    if (tpfdesc == null)
                    {
                        this.m_BusAddress = "";
                        this.m_CommObjectProgId = "";
                    }
                    else
                    {
                        this.m_BusAddress = tpfdesc.PLCName;
                        this.m_CommObjectProgId = tpfdesc.CommServerProgId;
                    }
                    this.m_TpfDesc = tpfdesc;
                    // Stops at the first clsTCIProjectNode, in line with the one-node rule in
                    // CreateNode.
                    for (int i = 1; i <= collection.Count; i++)
                    {
                        node = collection.Item(i) as clsTCIProjectNode;
                        if (node != null)
                        {
                            node.UpdateTCIVariables(tpfdesc);
                            break;
                        }
                    }
                }
                modDebug.TraceOut();
            }
            catch (System.Exception exception)
            {
                modDebug.ShowExeption(exception);
            }
        }

        /// <summary>
        /// Replaces the catalogue list instead of clearing it, so a list already handed to sinks
        /// keeps its contents. With flag true the new list holds only m_CatNode; with false it is
        /// empty.
        /// </summary>
        internal void SetTciAddinLoadState(bool flag)
        {
            this.m_TCIAddinLoaded = flag;
            this.m_CatNodeCol = new clsCatalogueNodeCollection();
            if (flag)
            {
                this.m_CatNodeCol.Add(this.m_CatNode);
            }
        }

        /// <summary>
        /// These kernel action events need no handling here.
        /// </summary>
        void IPACTwareActionEvents.OnChangeState(string id, bool state)
        {
        }

        void IPACTwareActionEvents.OnNewProject(bool success)
        {
        }

        void IPACTwareActionEvents.OnSaveProject()
        {
        }

        /// <summary>
        /// After a catalogue scan, rewrites the registry list of device identity numbers this
        /// interface handles. Does nothing unless the add-in is loaded. Registry errors are shown
        /// as message 105 and the scan result is not affected.
        /// </summary>
        void IPACTwareActionEvents.OnScanDeviceCatalgue(bool success)
        {
            try
            {
                modDebug.TraceIn();
                if (this.m_TCIAddinLoaded)
                {
                    bool flag = false;
                    try
                    {
                        // Creating and closing the base key first shows whether it can be opened
                        // for writing. If this throws, flag stays false and the whole rebuild
                        // below is skipped.
                        Registry.LocalMachine.CreateSubKey(@"SOFTWARE\PROFIBUS International\TCI\DP-Devices").Close();
                        flag = true;
                    }
                    catch (System.Exception exception)
                    {
                        modMessage.ShowMessage(this.m_MainLanguage, this.m_PWPOUiKernel, modMessage.MSG_TCI_REGISTRY_UPDATE_FAILURE, PWID.PACTwareEnumMessageTypes.PW_MESSAGE_ERROR, exception.Message);
                    }
                    try
                    {
                        if (flag)
                        {
                            // Removes this application's id subkey under every device key. Passing
                            // false as throwOnMissingSubKey lets devices without that subkey pass
                            // silently. The device keys themselves are kept.
                            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\PROFIBUS International\TCI\DP-Devices"))
                            if (key != null)
                            {
                                string[] subKeyNames = key.GetSubKeyNames();
                                if (subKeyNames != null)
                                {
                                    for (int index = 0; index < subKeyNames.Length; index++)
                                    {
                                        Registry.LocalMachine.DeleteSubKey(@"SOFTWARE\PROFIBUS International\TCI\DP-Devices\" + subKeyNames[index] + @"\" + clsConsts.CTCI_APP_ID, false);
                                    }
                                }
                            }
                            // Then re-adds the id subkey for each catalogue node that requires a
                            // protocol whose Id equals clsConsts.CPROFIBUSDPV1_ID.
                            IPACTwareCatalogueNodeCollection collection = this.m_PWBO.Catalogue();
                            for (int nodeIndex = 1; nodeIndex <= collection.Count; nodeIndex++)
                            {
                                IPACTwareCatalogueNode node = collection.Item(nodeIndex);
                                // flag is reused here to mean that the current node requires that
                                // protocol, and it is reset for each node.
                                flag = false;
                                IPACTwareProtocolCollection requiredProtocols = node.RequiredProtocols;
                                for (int protocolIndex = 1; protocolIndex <= requiredProtocols.Count; protocolIndex++)
                                {
                                    IPACTwareProtocol protocol = requiredProtocols.Item(protocolIndex);
                                    if (protocol.Id == clsConsts.CPROFIBUSDPV1_ID)
                                    {
                                        flag = true;
                                        break;
                                    }
                                }
                                if (flag)
                                {
                                    string description = node.Description;
                                    string token = "";
                                    string line = "";
                                    // CRLF is folded to '\n' first, so lines split on '\n' carry
                                    // no trailing '\r'.
                                    description = description.Replace("\r\n", "\n");
                                    // The loop ends only as NextString shortens description. For
                                    // each line, the part before ';' is taken, then the text after
                                    // 'Ident_Number' and after '='. A line such as 'Ident_Number =
                                    // 0x0815 ; x' trims to '0x0815', which becomes the device
                                    // subkey name.
                                    while (description != "")
                                    {
                                        line = clsStringUtil.NextString(ref description, "\n", ref token, true);
                                        line = clsStringUtil.NextString(ref line, ";", ref token, true);
                                        if (line != "")
                                        {
                                            clsStringUtil.NextString(ref line, "Ident_Number", ref token, true);
                                            if (line != "")
                                            {
                                                clsStringUtil.NextString(ref line, "=", ref token, true);
                                                line = line.Trim();
                                                if (line != "")
                                                {
                                                    Registry.LocalMachine.CreateSubKey(@"SOFTWARE\PROFIBUS International\TCI\DP-Devices\" + line + @"\" + clsConsts.CTCI_APP_ID).Close();
                                                    // Only the first usable Ident_Number line of a node
                                                    // is registered; break leaves the line loop.
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (System.Exception exception)
                    {
                        // Any error during the rebuild is shown as the same message. Subkeys
                        // already deleted or created before the error stay as they are.
                        modMessage.ShowMessage(this.m_MainLanguage, this.m_PWPOUiKernel, modMessage.MSG_TCI_REGISTRY_UPDATE_FAILURE, PWID.PACTwareEnumMessageTypes.PW_MESSAGE_ERROR, exception.Message);
                    }
                }
                modDebug.TraceOut();
            }
            catch (System.Exception exception)
            {
                modDebug.ShowExeption(exception);
            }
        }

        /// <summary>
        /// Always reports that a catalogue scan may proceed.
        /// </summary>
        bool IPACTwareActionEvents.ScanDeviceCatalogueValid()
        {
            return true;
        }

        void IPACTwareActionEvents.OnOpenProject(bool success)
        {
        }

        /// <summary>
        /// A sink is accepted only if it also implements IPACTwareDescriptor, because its id is the
        /// key. Returns the collection's Add result, or false when the object is disposed or the
        /// sink has no descriptor.
        /// </summary>
        bool IPACTwareDevice.AddEventSink(IPACTwareDeviceEvents sink)
        {
            bool flag = false;
            try
            {
                modDebug.TraceIn();
                if (!base.IsDisposed)
                {
                    IPACTwareDescriptor descriptor = sink as IPACTwareDescriptor;
                    if (descriptor != null)
                    {
                        flag = this.m_CallbackCol.Add(sink, descriptor.id, null, null);
                    }
                }
                modDebug.TraceOut();
            }
            catch (System.Exception exception)
            {
                modDebug.ShowExeption(exception);
            }
            return flag;
        }

        bool IPACTwareDevice.GetCatalogueNodes()
        {
            bool flag = false;
            try
            {
                modDebug.TraceIn();
                // The list is sent on the GUI thread. When BeginInvoke returns null, the callback
                // runs at once on the calling thread instead. Returns true unless an exception is
                // thrown.
                if (((IPACTwareGUIThreadInvoker) this.m_PWPOUiKernel).BeginInvoke(new DelegateOnGetCatalogueNodes(this.DoGetCatalogueNodesCallback)) == null)
                {
                    this.DoGetCatalogueNodesCallback();
                }
                flag = true;
                modDebug.TraceOut();
            }
            catch (System.Exception exception)
            {
                modDebug.ShowExeption(exception);
            }
            return flag;
        }

        /// <summary>
        /// Moving nodes is not supported, so this always reports false.
        /// </summary>
        bool IPACTwareDevice.MoveNode(IPACTwareProjectNode node, IPACTwareProjectNode newparentnode)
        {
            return false;
        }

        /// <summary>
        /// Removes by the sink's descriptor id, so a sink must present the same id it had when it
        /// was added.
        /// </summary>
        bool IPACTwareDevice.RemoveEventSink(IPACTwareDeviceEvents sink)
        {
            bool flag = false;
            try
            {
                modDebug.TraceIn();
                if (!base.IsDisposed)
                {
                    IPACTwareDescriptor descriptor = sink as IPACTwareDescriptor;
                    if (descriptor != null)
                    {
                        flag = this.m_CallbackCol.Remove(descriptor.id);
                    }
                }
                modDebug.TraceOut();
            }
            catch (System.Exception exception)
            {
                modDebug.ShowExeption(exception);
            }
            return flag;
        }

        /// <summary>
        /// Exchanging project nodes is not supported, so this always returns false.
        /// </summary>
        public bool ExchangeProjectNode(IPACTwareProjectNode prjnod, IPACTwareCatalogueNode cataloguenod, string refid)
        {
            return false;
        }

        /// <summary>
        /// Works like the IPACTwareDevice version, but stores the sink in m_Callback2Col for the
        /// notices that carry a success flag.
        /// </summary>
        bool IPACTwareDevice2.AddEventSink(IPACTwareDeviceEvents2 sink)
        {
            bool flag = false;
            try
            {
                modDebug.TraceIn();
                if (!base.IsDisposed)
                {
                    IPACTwareDescriptor descriptor = sink as IPACTwareDescriptor;
                    if (descriptor != null)
                    {
                        flag = this.m_Callback2Col.Add(sink, descriptor.id, null, null);
                    }
                }
                modDebug.TraceOut();
            }
            catch (System.Exception exception)
            {
                modDebug.ShowExeption(exception);
            }
            return flag;
        }

        /// <summary>
        /// Mirrors the IPACTwareDevice version for m_Callback2Col.
        /// </summary>
        bool IPACTwareDevice2.RemoveEventSink(IPACTwareDeviceEvents2 sink)
        {
            bool flag = false;
            try
            {
                modDebug.TraceIn();
                if (!base.IsDisposed)
                {
                    IPACTwareDescriptor descriptor = sink as IPACTwareDescriptor;
                    if (descriptor != null)
                    {
                        flag = this.m_Callback2Col.Remove(descriptor.id);
                    }
                }
                modDebug.TraceOut();
            }
            catch (System.Exception exception)
            {
                modDebug.ShowExeption(exception);
            }
            return flag;
        }

        /// <summary>
        /// Must precede the other calls. The optional interfaces come from 'as' casts and may be
        /// null. If a step throws, the fields after it stay unset and false is returned.
        /// </summary>
        bool IPACTwareDeviceInt.Initialise(IPACTwareKernel kernel)
        {
            bool flag = false;
            try
            {
                modDebug.TraceIn();
                this.m_PWBO = kernel;
                this.m_PWBO3 = kernel as IPACTwareKernel3;
                this.m_PWPOUiKernel = kernel.UserInterface();
                this.m_PWPOWindowCol = this.m_PWPOUiKernel as IPACTwareWindowCollection;
                this.m_PWPOUiKernel3 = this.m_PWPOUiKernel as IPACTwareUIKernel3;
                // The subscription made below is matched by the RemoveEventSink call in Dispose.
                this.m_CatUpdateObserver = new clsCatogueUpdateObserver(this.m_PWBO);
                ((IPACTwareAction) this.m_PWBO).AddEventSink(this);
                PWCommon.modDebug.Initialize(kernel);
                flag = true;
                modDebug.TraceOut();
            }
            catch (System.Exception exception)
            {
                modDebug.ShowExeption(exception);
            }
            return flag;
        }

        void IPACTwareDeviceInt.Terminate()
        {
            // Routes to Dispose. Errors are shown rather than thrown to the caller.
            try
            {
                modDebug.TraceIn();
                this.Dispose();
                modDebug.TraceOut();
            }
            catch (System.Exception exception)
            {
                modDebug.ShowExeption(exception);
            }
        }

        /// <summary>
        /// Rebuilds a catalogue node from its persisted string. Returns null if construction or
        /// SetData throws.
        /// </summary>
        IPACTwareCatalogueNode IPACTwareDeviceInt.CreateCatalogueNodeFromBlob(string data)
        {
            IPACTwareCatalogueNode node = null;
            try
            {
                modDebug.TraceIn();
                clsTCICatalogueNode catalogueNode = null;
                catalogueNode = new clsTCICatalogueNode(this);
                ((IPACTwarePersistentData) catalogueNode).SetData(data);
                node = catalogueNode;
                modDebug.TraceOut();
            }
            catch (System.Exception exception)
            {
                modDebug.ShowExeption(exception);
            }
            return node;
        }

        /// <summary>
        /// Forwards to the IPACTwareDeviceInt2 overload with rootnode set to true.
        /// </summary>
        string IPACTwareDeviceInt.CreateNodeFromClipboardBlob(IPACTwareDescriptor parentnode, string data)
        {
            return ((IPACTwareDeviceInt2) this).CreateNodeFromClipboardBlob(parentnode, data, true);
        }

        /// <summary>
        /// Returns only success; the new node's id is dropped.
        /// </summary>
        bool IPACTwareDeviceInt.CreateNodeFromBlob(IPACTwareDescriptor parentnode, string data)
        {
            string id = "";
            return this.CreateNode(parentnode as IPACTwareProjectNode, null, null, data, ref id);
        }

        /// <summary>
        /// rootnode is not read. Returns the new node's id, or an empty string when creation fails
        /// or throws.
        /// </summary>
        string IPACTwareDeviceInt2.CreateNodeFromClipboardBlob(IPACTwareDescriptor parentnode, string data, bool rootnode)
        {
            string id = "";
            try
            {
                modDebug.TraceIn();
                this.CreateNode(parentnode as IPACTwareProjectNode, null, null, data, ref id);
                modDebug.TraceOut();
            }
            catch (System.Exception exception)
            {
                modDebug.ShowExeption(exception);
            }
            return id;
        }

        /// <summary>
        /// Only clsTCIProjectNode instances are deleted, by disposing them, and deletepermanent is
        /// not read. The outcome is posted to sinks in every case, with a null node when the
        /// argument was not a TCI node.
        /// </summary>
        bool IPACTwareDevice.DeleteNode(IPACTwareProjectNode node, bool deletepermanent)
        {
            bool flag = false;
            try
            {
                clsTCIProjectNode tciNode = node as clsTCIProjectNode;
                modDebug.TraceIn();
                flag = !base.IsDisposed;
                if (flag)
                {
                    flag = tciNode != null;
                }
                if (flag)
                {
                    // flag is false while Dispose runs, so an exception thrown there makes the
                    // method return false.
                    flag = false;
                    tciNode.Dispose();
                    flag = true;
                }
                object[] args = new object[] { tciNode, flag };
                ((IPACTwareGUIThreadInvoker) this.m_PWPOUiKernel).BeginInvoke(new DelegateOnDeleteNode(this.DoOnDeleteNode), args);
                modDebug.TraceOut();
            }
            catch (System.Exception exception)
            {
                modDebug.ShowExeption(exception);
            }
            return flag;
        }

        bool IPACTwareDevice.CreateNode(IPACTwareProjectNode parent, IPACTwareProjectNode clipboard, IPACTwareCatalogueNode cataloguenode)
        {
            // Passes empty persistent data, so the parent, clipboard and catalogue checks in
            // CreateNode apply.
            string id = "";
            return this.CreateNode(parent, clipboard, cataloguenode, "", ref id);
        }

        /// <summary>
        /// The name, id and object type come from constants and never change.
        /// </summary>
        public override string IPACTwareInfomation_Name
        {
            get
            {
                return clsConsts.CCOMPONENT_NAME;
            }
        }
        public override string IPACTwareDescriptor_id
        {
            get
            {
                return clsConsts.CCOMPONENT_CLASSID;
            }
        }
        public override PWID.PACTwareEnumObjectTyp IPACTwareDescriptor_typ
        {
            get
            {
                return PWID.PACTwareEnumObjectTyp.PW_DEV_DEVICE;
            }
        }

        /// <summary>
        /// Setting this also passes the LCID to m_MainLanguage, so later messages and help use the
        /// new language.
        /// </summary>
        int IPACTwareDevice.Language
        {
            get
            {
                return this.m_Language;
            }
            set
            {
                this.m_Language = value;
                this.m_MainLanguage.SetLanguageLcid(value, false);
            }
        }

        /// <summary>
        /// These properties expose the references set by Initialise to the rest of the assembly.
        /// They are null before Initialise runs, and the optional ones may stay null after it.
        /// </summary>
        internal IPACTwareUIKernel PWPOUiKernel
        {
            get
            {
                return this.m_PWPOUiKernel;
            }
        }

        internal IPACTwareUIKernel3 PWPOUiKernel3
        {
            get
            {
                return this.m_PWPOUiKernel3;
            }
        }

        internal IPACTwareKernel3 PWBO3
        {
            get
            {
                return this.m_PWBO3;
            }
        }

        internal IPACTwareKernel PWBO
        {
            get
            {
                return this.m_PWBO;
            }
        }

        internal clsLanguage MainLanguage
        {
            get
            {
                return this.m_MainLanguage;
            }
        }

        public  event PWID.OnExchangeProjectNodeEventHandler OnExchangeProjectNode;
    }
}
