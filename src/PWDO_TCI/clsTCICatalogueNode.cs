/*
 * Catalogue entry for a TCI device. Its name, vendor, group, description and icon are fixed; it
 * lists PROFIBUS DP-V1 as a supported protocol and requires none. It also holds string data keyed
 * by descriptor id and serialises that data through IPACTwarePersistentData. Setting data or
 * changing visibility raises a change flag, and GetData and SetData clear it. Each flip of the
 * flag calls OnChange on the sinks, which are registered by their own descriptor id.
 */
using PWID;
using PWUtil4;
using PWCommon;
using PWUtil4.Resources;
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PWDO_TCI {
  public class clsTCICatalogueNode : clsPWBase, IPACTwareCatalogueNode, IPACTwarePersistentData {
    
    private IPACTwareDevice m_PWDO;
    
    private clsCollection m_PersistentCol;
    
    /// <summary>
    /// Event sinks, keyed by each sink's descriptor id.
    /// </summary>
    private clsCollection m_CallbackCol;
    
    /// <summary>
    /// Dirty flag. Only SetChangeFlag writes it, so every transition reaches the sinks.
    /// </summary>
    private bool m_Changed;
    
    private clsProtocolCollection m_SupportedProtocollCol;
    
    private clsProtocolCollection m_RequiredProtocollCol;
    
    private Icon m_Icon;
    
    private int m_Language;
    
    private bool m_Visible = true;
    
    public clsTCICatalogueNode(IPACTwareDevice pwdo) {
      m_PWDO = pwdo;
      m_PersistentCol = new clsCollection();
      m_CallbackCol = new clsCollection();
      m_SupportedProtocollCol = new clsProtocolCollection();
      m_SupportedProtocollCol.Add(new clsProtocol(clsConsts.CPROFIBUSDPV1_ID, clsConsts.CPROFIBUSDPV1_DESC));
      m_RequiredProtocollCol = new clsProtocolCollection();
      // The icon is loaded from an embedded resource resolved relative to this type. If the
      // resource is missing, the constructor throws.
      m_Icon = new Icon(GetType(), "COMMUNICATION.ICO");
    }
    
    protected override bool Dispose(bool disposing) {
      bool funcval = false;
      try {
        modDebug.TraceIn();
        if (disposing) {
          m_Icon.Dispose();
        }
        m_PersistentCol = null;
        m_CallbackCol = null;
        m_SupportedProtocollCol = null;
        m_RequiredProtocollCol = null;
        m_PWDO = null;
        m_Icon = null;
        funcval = true;
        modDebug.TraceOut();
      }
      catch(System.Exception  e){
        modDebug.ShowExeption(e);
      }
      return funcval;
    }
    
    private void SetChangeFlag(bool newflag) {
      // Only a real transition notifies: setting true twice in a row calls OnChange once.
      if ((newflag != m_Changed)) {
        m_Changed = newflag;
        // The loop runs over a clone, so a sink can add or remove sinks inside OnChange without
        // disturbing the iteration.
        clsCollection cloneCol = ((clsCollection)(m_CallbackCol.Clone()));
        IPACTwareCatalogueNodeEvents sink = null;
        for (int i = 1; (i <= cloneCol.Count); i++) {
          sink = (cloneCol.Item(i, null) as IPACTwareCatalogueNodeEvents);
          if ((sink != null)) {
            sink.OnChange(this);
          }
        }
      }
    }
    
    bool IPACTwareCatalogueNode.PrivateNode {
      get {
        return false;
      }
    }
    
    bool IPACTwareCatalogueNode.UseCaseSupported(PACTwareEnumDeviceUseCase usecase) {
      bool funcval = false;
      try {
        modDebug.TraceIn();
        switch (usecase) {
          case PACTwareEnumDeviceUseCase.User_Profibus:
          // Only the two PROFIBUS user use cases return true; every other value returns false.
          case PACTwareEnumDeviceUseCase.User_Profibus_Class_1:
            funcval = true;
            break;
          case PACTwareEnumDeviceUseCase.Field_Device:
          case PACTwareEnumDeviceUseCase.Other_Device:
          default:
            funcval = false;
            break;
        }
        modDebug.TraceOut();
      }
      catch(System.Exception  e){
        modDebug.ShowExeption(e);
      }
      return funcval;
    }
    
    bool IPACTwareCatalogueNode.SetPersistentData(IPACTwareDescriptor Descriptor, string data) {
      bool funcval = false;
      try {
        modDebug.TraceIn();
        if ((!IsDisposed)) {
          try {
            // Removing first turns Add into a replace for an existing id. The error for a missing
            // key is ignored.
            m_PersistentCol.Remove(Descriptor.id);			    
          }
          catch {
          }
          // The data becomes the item's Text and the descriptor id its Tag, which is what GetData
          // writes back out.
          funcval = m_PersistentCol.Add(new clsDataItem(data, 0, Descriptor.id), Descriptor.id, null, null);
          if (funcval) {
            SetChangeFlag(true);
          }
        }
        modDebug.TraceOut();
      }
      catch(System.Exception  e){
        modDebug.ShowExeption(e);
      }
      return funcval;
    }
    
    string IPACTwareCatalogueNode.GetPersistentData(IPACTwareDescriptor Descriptor) {
      string funcval = "";
      try {
        modDebug.TraceIn();
        if ((!IsDisposed)) {
          // An unknown id yields "" rather than null.
          clsDataItem item = (m_PersistentCol.Item(Descriptor.id, null) as clsDataItem);
          if ((item != null)) {
            funcval = item.Text;
          }
        }
        modDebug.TraceOut();
      }
      catch(System.Exception  e){
        modDebug.ShowExeption(e);
      }
      return funcval;
    }
    
    string IPACTwareCatalogueNode.DeviceTypeid {
      get {
        return "";
      }
    }
    
    string IPACTwareCatalogueNode.Vendor {
      get {
        return clsConsts.CTCI_VENDOR;
      }
    }
    
    string IPACTwareCatalogueNode.Description {
      get {
        return clsConsts.CTCI_CATALOGUE_DESC;
      }
    }
    
    bool IPACTwareCatalogueNode.Visible {
      get {
        return m_Visible;
      }
      set {
        try {
          modDebug.TraceIn();
          if ((value != m_Visible)) {
            m_Visible = value;
            // After disposal the new value is still stored, but no events fire and the change flag
            // is left alone.
            if ((!IsDisposed)) {
              clsCollection cloneCol = ((clsCollection)(m_CallbackCol.Clone()));
              IPACTwareCatalogueNodeEvents sink = null;
              for (int i = 1; (i <= cloneCol.Count); i++) {
                sink = (cloneCol.Item(i, null) as IPACTwareCatalogueNodeEvents);
                if ((sink != null)) {
                  // Sinks receive OnVisible before SetChangeFlag, which may then send OnChange as
                  // well.
                  sink.OnVisible(this, m_Visible);
                }
              }
              SetChangeFlag(true);
            }
          }
          modDebug.TraceOut();
        }
        catch(System.Exception  e){
          modDebug.ShowExeption(e);
        }
      }
    }
    
    IPACTwareDevice IPACTwareCatalogueNode.DeviceObject {
      get {
        return m_PWDO;
      }
    }
    
    IPACTwareProtocolCollection IPACTwareCatalogueNode.RequiredProtocols {
      get {
        return m_RequiredProtocollCol;
      }
    }
    
    IPACTwareProtocolCollection IPACTwareCatalogueNode.SupportedProtocols {
      get {
        return m_SupportedProtocollCol;
      }
    }
    
    string IPACTwareCatalogueNode.Name {
      get {
        return clsConsts.CTCI_DEVICE_NAME;
      }
    }
    
    bool IPACTwareCatalogueNode.AddEventSink(IPACTwareCatalogueNodeEvents sink) {
      bool funcval = false;
      try {
        modDebug.TraceIn();
        if ((!IsDisposed)) {
          IPACTwareDescriptor d = (sink as IPACTwareDescriptor);
          if ((d != null)) {
            // A sink that does not implement IPACTwareDescriptor cannot be keyed, so it is not
            // registered and false is returned.
            funcval = m_CallbackCol.Add(sink, d.id, null, null);
          }
        }
        modDebug.TraceOut();
      }
      catch(System.Exception  e){
        modDebug.ShowExeption(e);
      }
      return funcval;
    }
    
    bool IPACTwareCatalogueNode.RemoveEventSink(IPACTwareCatalogueNodeEvents sink) {
      bool funcval = false;
      try {
        modDebug.TraceIn();
        if ((!IsDisposed)) {
          IPACTwareDescriptor d = (sink as IPACTwareDescriptor);
          if ((d != null)) {
            funcval = m_CallbackCol.Remove(d.id);
          }
        }
        modDebug.TraceOut();
      }
      catch(System.Exception  e){
        modDebug.ShowExeption(e);
      }
      return funcval;
    }
    
    string IPACTwareCatalogueNode.Group {
      get {
        return clsConsts.CTCI_GROUP;
      }
    }
    
    Icon IPACTwareCatalogueNode.Icon {
      get {
        return m_Icon;
      }
    }
    
    int IPACTwareCatalogueNode.Language {
      get {
        return m_Language;
      }
      set {
        m_Language = value;
      }
    }
    
    bool IPACTwarePersistentData.LockData() {
      return true;
    }
    
    IPACTwareDescriptor IPACTwarePersistentData.ParentNode {
      get {
        // Null when the device passed to the constructor is not a descriptor.
        return (m_PWDO as IPACTwareDescriptor);
      }
    }
    
    bool IPACTwarePersistentData.UnlockData() {
      return true;
    }
    
    string IPACTwarePersistentData.GetData() {
      string funcval = "";
      try {
        modDebug.TraceIn();
        if ((!IsDisposed)) {
          MemoryStream stream = null;
          PWDataWriter wr = null;
          stream = new MemoryStream();
          wr = new PWDataWriter(stream, "TCINode", "1");
          wr.AddData(clsConsts.CCAT_VERSION, "1");
          // Entries are written as numbered pairs starting at 1. Example: two items produce
          // CCAT_DATAID1 and CCAT_DATA1, then CCAT_DATAID2 and CCAT_DATA2.
          for (int i = 1; (i <= m_PersistentCol.Count); i++) {
            clsDataItem it = (m_PersistentCol.Item(i, null) as clsDataItem);
            if ((it != null)) {
              wr.AddData((clsConsts.CCAT_DATAID + i.ToString()), it.Tag as string);
              wr.AddData((clsConsts.CCAT_DATA + i.ToString()), it.Text);
            }
          }
          // The writer is closed first so its output is complete. MemoryStream.ToArray still works
          // after Close.
          wr.Close();
          stream.Close();
          // Serialised state counts as saved, so the flag is cleared and sinks see OnChange if it
          // was set.
          SetChangeFlag(false);
          funcval = System.Text.Encoding.UTF8.GetString(stream.ToArray());
        }
        modDebug.TraceOut();
      }
      catch(System.Exception  e){
        modDebug.ShowExeption(e);
      }
      return funcval;
    }
    
    void IPACTwarePersistentData.SetData(string data) {
      try {
        modDebug.TraceIn();
        MemoryStream stream = null;
        PWDataReader rd = null;
        stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(data));
        rd = new PWDataReader(stream, true);
        m_PersistentCol = new clsCollection();
        string str = null;
        string datastr = null;
        int i = 1;
        // Ids are read as CCAT_DATAID1, CCAT_DATAID2 and so on until one is missing or empty. A
        // gap stops loading: if only ids 1 and 3 exist, just entry 1 is loaded.
        do {
          rd.GetValue((clsConsts.CCAT_DATAID + i.ToString()), out str, "");
          if ((str != "")) {
            // A missing data value is stored as "".
            rd.GetValue((clsConsts.CCAT_DATA + i.ToString()), out datastr, "");
            m_PersistentCol.Add(new clsDataItem(datastr, 0, str), str, null, null);
            i++;
          }
        } while ((str != ""));
        rd.Close();
        stream.Close();
        // Loaded state counts as unchanged; if the flag was already false, no OnChange is sent.
        SetChangeFlag(false);
        modDebug.TraceOut();
      }
      catch(System.Exception  e){
        modDebug.ShowExeption(e);
      }
    }
    
    bool IPACTwarePersistentData.Changed {
      get {
        return m_Changed;
      }
    }
  }
}
