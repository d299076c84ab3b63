/*
 * Watches kernel actions for this component. The constructor registers the object as an action
 * event sink, and Dispose(true) unregisters it. Among the handlers, only OnScanDeviceCatalgue
 * acts: after a successful scan on a live object it calls UpdateTCIRegistry, whose body is empty.
 * The private helpers either delete per-device subkeys under a fixed HKLM path or write the
 * descriptions of DP-V1 catalogue nodes to files.
 */
using PWID;
using PWUtil4;
using PWCommon;
using System;
using Microsoft.Win32;
using System.IO;

namespace PWDO_TCI {
  public class clsCatogueUpdateObserver : clsPWBase, IPACTwareActionEvents {
    
    private const string CREGTCI_DP_SECTION = "SOFTWARE\\PROFIBUS International\\TCI\\DP-Devices";
    
    private IPACTwareKernel m_PWBO;
    
    public clsCatogueUpdateObserver(IPACTwareKernel pwbo) {
      // The kernel must implement IPACTwareAction, or the cast throws and construction fails.
      m_PWBO = pwbo;
      ((IPACTwareAction)m_PWBO).AddEventSink(this);
    }
    
    protected override bool Dispose(bool disposing) {
      bool funcval = false;
      try {
        modDebug.TraceIn();
        if (disposing) {
          ((IPACTwareAction)m_PWBO).RemoveEventSink(this);
        }
        m_PWBO = null;
        funcval = true;
        modDebug.TraceOut();
      }
      catch(System.Exception  e){
        modDebug.ShowExeption(e);
      }
      return funcval;
    }
    
    private void RemovePACTwareDPDeviceEntries() {
      RegistryKey reg = null;
      RegistryKey sreg = null;
      // The key is opened writable because its subkeys are deleted. If the key is missing, the
      // result is null and nothing happens.
      reg = Registry.LocalMachine.OpenSubKey(CREGTCI_DP_SECTION, true);
      if ((reg != null)) {
        foreach (string n in reg.GetSubKeyNames()) {
          // Only device subkeys that contain an entry named CTCI_APP_ID are touched. That entry is
          // probed read-only and then deleted through the parent key.
          sreg = reg.OpenSubKey((n + "\\" + clsConsts.CTCI_APP_ID));
          if ((sreg != null)) {
            sreg = null;
            reg.DeleteSubKey((n + "\\" + clsConsts.CTCI_APP_ID));
          }
        }
      }
    }
    
    private void AddPACTwareDPDeviceEntries() {
      IPACTwareCatalogueNodeCollection Col = m_PWBO.Catalogue();
      IPACTwareProtocolCollection pcol = null;
      IPACTwareCatalogueNode node = null;
      int n = 0;
      int i = 0;
      bool flag = false;
      // The catalogue and protocol collections are indexed from 1 here.
      for (n = 1; (n <= Col.Count); n++) {
        node = Col.Item(n);
        flag = false;
        pcol = node.RequiredProtocols;
        if ((pcol != null)) {
          for (i = 1; (i <= pcol.Count); i++) {
            // The protocol id is upper-cased before it is compared with CPROFIBUSDPV1_ID.
            if ((pcol.Item(i).Id.ToUpper() == clsConsts.CPROFIBUSDPV1_ID)) {
              flag = true;
              break;
            }
          }
        }
        if (flag) {
          // Writes one file per matching node, named from the node name plus ".GSD", in a fixed
          // directory. CreateText overwrites an existing file and throws if the directory does not
          // exist.
          StreamWriter writer = File.CreateText(("C:\\TMP\\" 
                  + (node.Name + ".GSD")));
          writer.Write(node.Description);
          writer.Close();
        }
      }
    }
    
    private void UpdateTCIRegistry() {
    }
    
    void IPACTwareActionEvents.OnSaveProject() {}
    
    void IPACTwareActionEvents.OnNewProject(bool success) {}
    
    void IPACTwareActionEvents.OnScanDeviceCatalgue(bool success) {
      try {
        modDebug.TraceIn();
        if ((!IsDisposed)) {
          // A failed scan leaves everything unchanged.
          if (success) {
            UpdateTCIRegistry();
          }
        }
        modDebug.TraceOut();
      }
      catch(System.Exception  e){
        modDebug.ShowExeption(e);
      }
    }
    
    void IPACTwareActionEvents.OnChangeState(string id, bool state) {}
    
    bool IPACTwareActionEvents.ScanDeviceCatalogueValid() {
      // This handler reports every scan as valid.
      return true;
    }

    void IPACTwareActionEvents.OnOpenProject(bool success) {}
  }
}
