/*
 * Acts as a host add-in that reads a TCI description file named on the command line and ties its
 * devices to project nodes. Initialise keeps the host kernels, registers this object for UI kernel
 * events, loads localized strings and flags the load state on the first clsPWDO device object.
 * OnInitialisedFinished and OnSingleInstanceReloaded take the path after /TCI= or -TCI= and queue
 * LoadTPF on the GUI thread. LoadTPF replaces m_TpfDesc, selects the matching project node and
 * passes the description to the first clsPWDO. GetMenu builds context menu items from m_TpfDesc,
 * StartApplication turns their command ids into modal windows, and GetUserInterfaceProgId resolves
 * those window ids to control names.
 */
using System;
using System.Text;
using System.IO;

namespace PWDO_TCI {
    public class clsAddin : PWUtil4.clsPWBase, PWID.IPACTwareAddinKernel, PWID.IPACTwareControlInformation, PWID.IPACTwareUIKernelEvents,PWID.IPACTwareUIKernelEvents4 {
        
        /// <summary>
        /// Command ids carried by the menu items built in GetMenu and matched again in
        /// StartApplication.
        /// </summary>
        private const string TCISelectDevice = clsConsts.CUI_SELECT_TCI_DEVICE;
        private const string TCIShowDeviceInfo = clsConsts.CUI_SHOW_TCI_DEVICE_INFO;
        /// <summary>
        /// Window class ids passed to ShowModalWindow and turned into control names by
        /// GetUserInterfaceProgId.
        /// </summary>
        private const string CtrlSelectDevice = clsConsts.CCLASSID_CTRL_SELECTDEVICE;
        private const string CtrlDeviceInfo = clsConsts.CCLASSID_CTRL_DEVICEINFO;

        /// <summary>
        /// Host helper created in Initialise and used only to build m_MainLanguage.
        /// </summary>
        private PWUtil4.clsPACTware m_PACTware;
        /// <summary>
        /// Obtained with "as", so it is null when the kernel does not implement the invoker, and
        /// the event handlers then fail inside their catch.
        /// </summary>
        private PWID.IPACTwareGUIThreadInvoker m_PWGuiThreadInvoker;
        /// <summary>
        /// Set only when the UI kernel also implements IPACTwareUIKernel3; otherwise it stays null.
        /// </summary>
        private PWID.IPACTwareUIKernel3 m_PWPOUiKernel3;
        private PWID.IPACTwareUIKernel m_PWPOUiKernel;
        private PWID.IPACTwareWindowCollection m_PWPOWindowCol;
        private PWID.IPACTwareKernel m_PWBO;
        private PWID.IPACTwareKernel3 m_PWBO3;
        /// <summary>
        /// The loaded description, or null before any load and after an empty command line dropped
        /// it; GetMenu uses it to enable the select item and to find devices.
        /// </summary>
        private clsTPFDescription m_TpfDesc;
        /// <summary>
        /// Lets LoadTPF be queued through BeginInvoke with the file path as its single argument.
        /// </summary>
        private delegate void LoadTPFDelegate(string file);
        private PWUtil4.clsLanguage m_MainLanguage;
        /// <summary>
        /// Localized menu texts, empty until the Language setter has run.
        /// </summary>
        private string m_MenuSelectTCIDeviceStr = string.Empty;
        private string m_MenuTCIDeviceInfoStr = string.Empty;



        /// <summary>
        /// An empty file name drops the current description and shows message 101. This is the case
        /// when the command line carries no /TCI= or -TCI= switch. A missing file shows message 102
        /// and keeps the current description. In every case the first clsPWDO then gets the current
        /// description, null when it was dropped.
        /// </summary>
        private void LoadTPF(string file) {
            // LoadTPF is queued asynchronously, so the add-in may already be disposed when it
            // runs; the IsDisposed check guards against that.
            try {
                PWCommon.modDebug.TraceIn();
                if (!this.IsDisposed) {
                    if (file == string.Empty) {
                        if (m_TpfDesc != null) {
                            modMessage.ShowMessage(m_MainLanguage, m_PWPOUiKernel, modMessage.MSG_NO_TPF_FILE_PASSED, PWID.PACTwareEnumMessageTypes.Information, string.Empty);
                            m_TpfDesc.Dispose();
                            m_TpfDesc = null;
                        }
                    }
                    else if (!File.Exists(file)) {
                        modMessage.ShowMessage(m_MainLanguage, m_PWPOUiKernel, modMessage.MSG_NO_TPF_FILE_NOT_EXIST, PWID.PACTwareEnumMessageTypes.Information, file);
                        // Clearing the path skips the load block below, so the previous
                        // description stays current.
                        file = string.Empty;
                    }
                    if (file != string.Empty) {
                        // If reading or parsing throws, the outer catch reports it and the device
                        // object update at the end is skipped.
                        clsTPFDescription tpfDesc = clsTPFDescription.CreateObject(file);
                        if (tpfDesc != null) {
                            // The old description is disposed only after the new one loaded, so a
                            // load that returns null leaves it in place.
                            if (m_TpfDesc != null) {
                                m_TpfDesc.Dispose();
                                m_TpfDesc = null;
                            }
                            m_TpfDesc = tpfDesc;
                            try {
                                // The file is removed once it has been read; deletion errors are
                                // swallowed so they cannot stop node selection or the device
                                // update.
                                File.Delete(file);
                            }
                            catch { }
                            string deviceRef = string.Empty;
                            clsTPFDevice tpfDevice = null;
                            // DeviceList is zero-based, and the first device flagged
                            // DeviceSelected wins; with none flagged the project selection is left
                            // alone.
                            for (int i = 0; i < m_TpfDesc.DeviceList.Count; i++) {
                                tpfDevice = m_TpfDesc.DeviceList[i] as clsTPFDevice;
                                if (tpfDevice != null
                                    && tpfDevice.DeviceSelected) {
                                    deviceRef = tpfDevice.DeviceReference;
                                    break;
                                }
                            }
                            if (deviceRef != string.Empty) {
                                // select TCI Device if set
                                PWID.IPACTwareProjectNodeCollection col = m_PWBO.Project().Collection;
                                PWID.IPACTwareProjectNode item = null;
                                string persistentTCIReference = string.Empty;
                                // Host collections are 1-based. A node matches when the persistent
                                // data this add-in stored on it equals the device reference, and
                                // the first match becomes the selected node.
                                for (int i = 1; i <= col.Count; i++) {
                                    item = col.Item(i);
                                    persistentTCIReference = item.GetPersistentData(this);
                                    if (persistentTCIReference == deviceRef) {
                                        m_PWBO.SelectedProjectNode = item;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // update TCI Device Parameters
                    PWID.IPACTwareDeviceCollection devCol = ((PWID.IPACTwareKernelInt)m_PWBO).DeviceObjects();
                    clsPWDO pwdo = null;
                    for (int i = 1; i <= devCol.Count; i++) {
                        // The "as" cast skips device objects of other types; only the first
                        // clsPWDO found is updated.
                        pwdo = devCol.Item(i) as clsPWDO;
                        if (pwdo != null) {
                            pwdo.UpdateTCIVariables(m_TpfDesc);
                            break;
                        }
                    }
                }
                PWCommon.modDebug.TraceOut();
            }
            catch (Exception ex) {
                PWCommon.modDebug.ShowExeption(ex);
            }
        }

        /// <summary>
        /// Returns the path given after /TCI=, or after -TCI= when /TCI= yields nothing, or an
        /// empty string when neither is present. For example, a command line ending in /TCI="C:\a
        /// b.tpf" gives C:\a b.tpf.
        /// </summary>
        private string GetTPFFile(string cmdline) {
            string resStr = string.Empty;
            string delStr = string.Empty;
            string tmpStr = string.Empty;
            tmpStr = cmdline;
            PWUtil4.clsStringUtil.NextString(ref tmpStr, "/TCI=", ref delStr, true);
            // try reverse wayout
            if (tmpStr == string.Empty) {
                tmpStr = cmdline;
                PWUtil4.clsStringUtil.NextString(ref tmpStr, "-TCI=", ref delStr, true);
            }
            // remove leading space characters
            if (tmpStr != string.Empty) {
                // Only one leading space is removed, which allows "/TCI= path" as well as
                // "/TCI=path".
                if (tmpStr.Substring(0, 1) == " ") {
                    tmpStr = tmpStr.Substring(1);
                }
                // A quoted value is cut at the closing quote, so paths with spaces survive; an
                // unquoted value ends at the next space.
                if (tmpStr.Substring(0, 1) == "\"") {
                    tmpStr = tmpStr.Substring(1);
                    tmpStr = PWUtil4.clsStringUtil.NextString(ref tmpStr, "\"", ref delStr, true);
                }
                else {
                    tmpStr = PWUtil4.clsStringUtil.NextString(ref tmpStr, " ", ref delStr, true);
                }
            }
            resStr = tmpStr;

            return resStr;
        }

        /// <summary>
        /// May be null, because LoadTPF drops the description when the command line carries no
        /// file.
        /// </summary>
        internal clsTPFDescription TPFDescription {
            get { return m_TpfDesc; }
        }
            

        internal PWID.IPACTwareUIKernel PWPOUiKernel {
            get { return m_PWPOUiKernel; }
        }

        internal PWID.IPACTwareUIKernel3 PWPOUiKernel3 {
            get { return m_PWPOUiKernel3; }
        }

        internal PWID.IPACTwareKernel3 PWBO3 {
            get { return m_PWBO3; }
        }

        internal PWID.IPACTwareKernel PWBO {
            get { return m_PWBO; }
        }

        internal PWID.IPACTwareGUIThreadInvoker GUIThreadInvoker {
            get { return m_PWGuiThreadInvoker; }
        }

        internal PWUtil4.clsLanguage MainLanguage {
            get { return m_MainLanguage; }
        }
        #region CONSTRUCTOR
        /// <summary>
        /// All wiring happens in Initialise, since the host kernel is only supplied there.
        /// </summary>
        public clsAddin() {}
        #endregion

        #region DISPOSE

        /// <summary>
        /// Drops the host and language references, so later work that reaches them fails; LoadTPF
        /// and the event handlers check IsDisposed first.
        /// </summary>
        protected override bool Dispose(bool disposing) {
            bool bResult = false;

            try {
                PWCommon.modDebug.TraceIn();

                m_PACTware = null;
                m_MainLanguage = null;
                m_PWPOUiKernel = null;
                m_PWPOUiKernel3 = null;
                m_PWPOWindowCol = null;
                m_PWGuiThreadInvoker = null;
                m_PWBO = null;
                bResult = true;

                PWCommon.modDebug.TraceOut();
            }
            catch (Exception ex) {
                PWCommon.modDebug.ShowExeption(ex);
            }

            return bResult;
        }

        #endregion

        #region PROPERTIES
       
        #region DESCRIPTOR

        /// <summary>
        /// Localized add-in name set by the Language setter; while it is empty the base name is
        /// reported.
        /// </summary>
        private string m_NameStr = string.Empty;
        
        /// <summary>
        /// Prefers the localized name once the Language setter has loaded it.
        /// </summary>
        public override string IPACTwareInfomation_Name {
            get {
                if (m_NameStr != string.Empty) {
                    return m_NameStr;
                }
                return base.IPACTwareInfomation_Name;
            }
        }

        public override string IPACTwareDescriptor_id {
            get { return clsConsts.CCLASSID_ADDIN; }
        }

        public override PWID.PACTwareEnumObjectTyp IPACTwareDescriptor_typ {
            get { return PWID.PACTwareEnumObjectTyp.Addin; }
        }

        #endregion // DESCRIPTOR
        #endregion // PROPERTIES

        #region METHODS
        
        #region IPACTwareAddinKernel
        /// <summary>
        /// Builds a menu only for the meta menu of a node that is not a clsTCIProjectNode and has
        /// an Undefined type; all other requests return null. The select item is enabled only when
        /// a description is loaded.
        /// </summary>
        PWID.IPACTwareMenu PWID.IPACTwareAddinKernel.GetMenu(PWID.PACTwareEnumMenuTyp typ, PWID.IPACTwareProjectNode node) {
            PWID.IPACTwareMenu resMenu = null;
            try {
                PWCommon.modDebug.TraceIn();
                PWUtil4.clsMenu menu = null;
                switch (typ) {
                    case PWID.PACTwareEnumMenuTyp.Metamenu:
                        switch (typ) {
                            case PWID.PACTwareEnumMenuTyp.Metamenu:
                                if (node != null) {
                                    if ((!(node is clsTCIProjectNode))
                                        && node.Typ == PWID.PACTwareEnumProjectNodeTyp.Undefined) {
                                        menu = new PWUtil4.clsMenu();
                                        menu.Add(new PWUtil4.clsMenuItem(m_MenuSelectTCIDeviceStr, false, m_TpfDesc != null, null, null, PWID.PACTwareEnumUserinterfaceType.Undefined, TCISelectDevice));
                                        if (m_TpfDesc != null) {
                                            string persistentData = string.Empty;
                                            // The node's persistent data holds a device reference;
                                            // the info item appears only if the loaded description
                                            // contains that reference.
                                            persistentData = node.GetPersistentData(this);
                                            if (persistentData != string.Empty) {
                                                clsTPFDevice device = m_TpfDesc.GetDeviceByReference(persistentData);
                                                if (device != null) {
                                                    // The template gets "Subsystem\Device" filled in.
                                                    // The command is built as "id|reference" so
                                                    // StartApplication can split the reference off
                                                    // again.
                                                    string infoText = PWUtil4.clsStringUtil.FillString(m_MenuTCIDeviceInfoStr, device.SubsystemName + "\\" + device.DeviceName);
                                                    menu.Add(new PWUtil4.clsMenuItem(infoText, false, true, null, null, PWID.PACTwareEnumUserinterfaceType.Undefined, TCIShowDeviceInfo + "|" + device.DeviceReference));
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                        break;
                }
                resMenu = menu;
                PWCommon.modDebug.TraceOut();
            }
            catch (Exception ex) {
                PWCommon.modDebug.ShowExeption(ex);
            }
            return resMenu;
        }

        /// <summary>
        /// Returns true only when every step succeeded. The casts to IPACTwareUIKernel4, the window
        /// collection and IPACTwareKernel3 throw when the kernel lacks those interfaces; the catch
        /// then returns false with the fields set so far kept.
        /// </summary>
        bool PWID.IPACTwareAddinKernel.Initialise(PWID.IPACTwareUIKernel kernel) {
            bool resBool = false;

            try {
                PWCommon.modDebug.TraceIn();

                m_PACTware = new PWUtil4.clsPACTware();
                // m_MainLanguage must exist before the Language setter on the next line, which
                // reads strings from it.
                m_MainLanguage = new PWUtil4.clsLanguage(m_PACTware, "PWTCILNG", "PWTCIENG.CHM", string.Empty, string.Empty, 0);
                (this as PWID.IPACTwareAddinKernel).Language = kernel.Language;

                m_PWPOUiKernel = kernel;
                if (kernel is PWID.IPACTwareUIKernel3) {
                    m_PWPOUiKernel3 = kernel as PWID.IPACTwareUIKernel3;
                }
                m_PWGuiThreadInvoker = kernel as PWID.IPACTwareGUIThreadInvoker;

                ((PWID.IPACTwareUIKernel4)m_PWPOUiKernel).AddEventSink4(this);
                m_PWPOUiKernel.AddEventSink(this);
                                
                m_PWPOWindowCol = (PWID.IPACTwareWindowCollection)kernel;

                m_PWBO = kernel.PACTwareKernel();
                m_PWBO3 = (PWID.IPACTwareKernel3)m_PWBO;

                // Placed after m_PWBO is assigned, because the debug module is initialised from
                // it.
                PWCommon.modDebug.Initialize(m_PWBO);

                // tell the DO addin is laoded now!
                PWID.IPACTwareDeviceCollection devCol = ((PWID.IPACTwareKernelInt)m_PWBO).DeviceObjects();
                clsPWDO pwdo = null;
                // Only the first clsPWDO found is told that the add-in is loaded; Unload later
                // resets the same flag.
                for (int i = 1; i <= devCol.Count; i++) {
                    pwdo = devCol.Item(i) as clsPWDO;
                    if (pwdo != null) {
                        pwdo.SetTciAddinLoadState(true);
                        break;
                    }
                }

                resBool = true;
                PWCommon.modDebug.TraceOut();
            }
            catch (Exception ex) {
                PWCommon.modDebug.ShowExeption(ex);
            }

            return resBool;
        }
        
        int PWID.IPACTwareAddinKernel.Language {
            get {
                // Reports 0 until Initialise has created m_MainLanguage.
                int resInt = 0;
                if (m_MainLanguage != null) {
                    resInt = m_MainLanguage.SelectedLCID;
                }
                return resInt;
            }
            set {
                try {
                    PWCommon.modDebug.TraceIn();
                    string sect = "clsAddin";
                    // Switches the language and then reloads all three texts with English
                    // defaults, using the "clsAddin" section; the name key is the section name
                    // itself.
                    m_MainLanguage.SetLanguageLcid(value, false);
                    m_NameStr = m_MainLanguage.GetString(sect, sect, "TCI Support Addin");
                    m_MenuSelectTCIDeviceStr = m_MainLanguage.GetString(sect, "MenuSelectTCIDevice", "TCI select device");
                    m_MenuTCIDeviceInfoStr = m_MainLanguage.GetString(sect, "MenuTCIDeviceInfo", "TCI device info <%s>");
                    PWCommon.modDebug.TraceOut();
                }
                catch (Exception ex) {
                    PWCommon.modDebug.ShowExeption(ex);
                }
            }
        }


        /// <summary>
        /// Splits typinfo at the first "|". The first part picks the command, and the rest, the
        /// device reference put there by GetMenu, is forwarded inside the window id. Always returns
        /// an empty string.
        /// </summary>
        string PWID.IPACTwareAddinKernel.StartApplication(PWID.PACTwareEnumUserinterfaceType typ, string typinfo) {
            string resStr = string.Empty;
            try {
                PWCommon.modDebug.TraceIn();
                string help = string.Empty;
                switch (typ) {
                    case PWID.PACTwareEnumUserinterfaceType.Undefined:
                        help = string.Empty;
                        switch (PWUtil4.clsStringUtil.NextString(ref typinfo, "|", ref help, true)) {
                            case TCISelectDevice:
                                // The window id later comes back to GetUserInterfaceProgId, which
                                // maps it to ctrlSelectDevice.
                                m_PWPOUiKernel.ShowModalWindow(this, PWID.PACTwareEnumUserinterfaceType.Undefined, CtrlSelectDevice);
                                break;
                            case TCIShowDeviceInfo:
                                m_PWPOUiKernel.ShowModalWindow(this, PWID.PACTwareEnumUserinterfaceType.Undefined, CtrlDeviceInfo + "|" + typinfo);
                                break;
                        }
                        break;
                }

                PWCommon.modDebug.TraceOut();
            }
            catch (Exception ex) {
                PWCommon.modDebug.ShowExeption(ex);
            }
            return resStr;
        }

        bool PWID.IPACTwareAddinKernel.TerminateApplication(string refid) {
            return false;
        }

        PWID.PACTwareEnumAddinTyp PWID.IPACTwareAddinKernel.Typ {
            get {
                return PWID.PACTwareEnumAddinTyp.GUI;
            }
        }

        /// <summary>
        /// Undoes Initialise: removes both event sinks when a UI kernel is held, clears the load
        /// flag on the first clsPWDO, then disposes the add-in.
        /// </summary>
        bool PWID.IPACTwareAddinKernel.Unload() {
            bool resBool = false;
            try {
                PWCommon.modDebug.TraceIn();
                if(m_PWPOUiKernel != null) {
                    m_PWPOUiKernel.RemoveEventSink(this);
                    ((PWID.IPACTwareUIKernel4)m_PWPOUiKernel).RemoveEventSink4(this);
                }

                // tell the DO addin is unloaded now!
                PWID.IPACTwareDeviceCollection devCol = ((PWID.IPACTwareKernelInt)m_PWBO).DeviceObjects();
                clsPWDO pwdo = null;
                for (int i = 1; i <= devCol.Count; i++) {
                    pwdo = devCol.Item(i) as clsPWDO;
                    if (pwdo != null) {
                        pwdo.SetTciAddinLoadState(false);
                        break;
                    }
                }

                base.Dispose();
                resBool = true;
                PWCommon.modDebug.TraceOut();
            }
            catch (Exception ex) {
                PWCommon.modDebug.ShowExeption(ex);
            }
            return resBool;
        }

        #endregion // IPACTwareAddinKernel

        #region IPACTwareControlInformation
        /// <summary>
        /// Maps the window class ids from StartApplication to control names, and the HelpAbout type
        /// to ctrlAbout. Unknown ids and other types give an empty string.
        /// </summary>
        string PWID.IPACTwareControlInformation.GetUserInterfaceProgId(PWID.PACTwareEnumUserinterfaceType typ, string typinfo) {
            string resStr = string.Empty;
            try {
                PWCommon.modDebug.TraceIn();
                string help = string.Empty;
                switch (typ) {
                    case PWID.PACTwareEnumUserinterfaceType.Undefined:
                        help = string.Empty;
                        // Anything after "|", such as the device reference, is ignored here; only
                        // the class id before it selects the control.
                        switch (PWUtil4.clsStringUtil.NextString(ref typinfo, "|", ref help, true)) {
                            case CtrlSelectDevice:
                                resStr = "ctrlSelectDevice";
                                break;
                            case CtrlDeviceInfo:
                                resStr = "ctrlDeviceInfo";
                                break;
                        }
                        break;
                    case PWID.PACTwareEnumUserinterfaceType.HelpAbout:
                        resStr = "ctrlAbout";
                        break;
                }
                PWCommon.modDebug.TraceOut();
            }
            catch (Exception ex) {
                PWCommon.modDebug.ShowExeption(ex);
            }
            return resStr;
        }
        #endregion // IPACTwareControlInformation

        #region IPACTwareUIKernelEvents

        #region NEW AFTER PACTware 3.1
        /// <summary>
        /// At startup m_TpfDesc is still null, so a command line without a TCI switch shows no
        /// message and only passes null to the device object.
        /// </summary>
        public void OnInitialisedFinished() {
            try {
                PWCommon.modDebug.TraceIn();

                if (!this.IsDisposed) {
                    string filePath = string.Empty;
                    PWCommon.modDebug.ShowData(PWCommon.PROT.TRACE, "COMMANDLINE: " + Environment.CommandLine);
                    filePath = GetTPFFile(Environment.CommandLine);
                    // BeginInvoke returns at once, and LoadTPF later runs on the GUI thread with
                    // the extracted path.
                    m_PWGuiThreadInvoker.BeginInvoke(new LoadTPFDelegate(LoadTPF), new object[] { filePath });
                }
                PWCommon.modDebug.TraceOut();
            }
            catch (Exception ex) {
                PWCommon.modDebug.ShowExeption(ex);
            }
        }

        void PWID.IPACTwareUIKernelEvents.OnShowProgressWindow(string seqid, PWID.IPACTwareWindow wnd)
        {}

        void PWID.IPACTwareUIKernelEvents.OnShowDeviceMenu(string seqid, PWID.IPACTwareMenuItem item)
        {}

        void PWID.IPACTwareUIKernelEvents.OnShowModalWindow(string seqid, PWID.IPACTwareWindow wnd)
        {}

        void PWID.IPACTwareUIKernelEvents.OnShowWindow(string seqid, PWID.IPACTwareWindow wnd)
        {}
        #endregion // NEW AFTER PACTware 3.1

        #endregion // IPACTwareUIKernelEvents

        #region IPACTwareUIKernelEvents4

        /// <summary>
        /// Does the same work for the command line of a second started instance. If that command
        /// line has no TCI switch, the current description is dropped and message 101 is shown.
        /// </summary>
        public void OnSingleInstanceReloaded(string instancecmdline) {
            try {
                PWCommon.modDebug.TraceIn();

                if (!this.IsDisposed) {
                    string filePath = string.Empty;
                    PWCommon.modDebug.ShowData(PWCommon.PROT.TRACE, "COMMANDLINE: " + instancecmdline);
                    filePath = GetTPFFile(instancecmdline);
                    m_PWGuiThreadInvoker.BeginInvoke(new LoadTPFDelegate(LoadTPF), new object[] { filePath });
                }
                PWCommon.modDebug.TraceOut();
            }
            catch (Exception ex) {
                PWCommon.modDebug.ShowExeption(ex);
            }
        }

        #endregion // IPACTwareUIKernelEvents4

        #endregion // METHODS
    }
}
