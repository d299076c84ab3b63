/*
 * Read-only record of one device taken from a TPF XML description within a given subsystem. The
 * constructor is private, so instances come from CreateObject. CreateObject builds the record with
 * the subsystem id and name, then fills it from an XML element through LoadElement, disposing the
 * object and returning null if loading reports failure. LoadElement reads the device reference,
 * name and selection flag, then looks up the BusAddress and UserComment parameters by XPath.
 */
using PWID;
using PWUtil4;
using PWCommon;
using System;
using System.Windows.Forms;
using System.Xml;

namespace PWDO_TCI {
  internal class clsTPFDevice : clsPWBase {
    
    private bool m_DeviceSelected;
    internal static clsTPFDevice CreateObject(clsXml xml, XmlElement element, string subsystemid, string subsystemname) {
      clsTPFDevice funcval = null;
      funcval = new clsTPFDevice(subsystemid, subsystemname);
      if (!funcval.LoadElement(xml, element)) {
        funcval.Dispose();
        funcval = null;
      }
      return funcval;
    }
    
    private string m_SubsystemId = "";
    
    private string m_SubsystemName = "";
    
    private string m_DeviceReference = "";
    
    private string m_DeviceName = "";
    
    private string m_BusAddress = "";
    
    private string m_AdditionalInfo = "";
    
    private clsTPFDevice(string subsystemid, string subsystemname) {
      m_SubsystemId = subsystemid;
      m_SubsystemName = subsystemname;
    }
    
    private bool LoadElement(clsXml xml, XmlElement element) {
      bool funcval = false;
      string selected = null;
      XmlElement parameter = null;
      string parameterPath = null;
      m_DeviceReference = xml.GetInformationByElement(element, "DeviceReference", "");
      m_DeviceName = xml.GetInformationByElement(element, "Name", "");
      selected = xml.GetInformationByElement(element, "IsSelected", "");
      // "true" in any letter case marks the device as selected; a missing or different value means
      // not selected.
      m_DeviceSelected = (selected.ToUpper() == "TRUE");
      // Builds an XPath from the document root that picks the parameter items of this device in
      // this subsystem. Example: subsystem "S1" and reference "D7" give
      // //x:InvocationInterface/x:SubsystemList/x:SubsystemItem[@ID='S1']/x:DeviceList/x:DeviceItem[@DeviceReference='D7']/x:ParameterList/x:ParameterItem.
      // The "x" prefix is resolved through xml.NamespaceManager.
      parameterPath = ((("//x:InvocationInterface/x:SubsystemList/x:SubsystemItem[@ID=\'" 
              + (m_SubsystemId + ("\']/x:DeviceList/x:DeviceItem[@DeviceReference=\'" 
              + (m_DeviceReference + "\']/x:ParameterList/x:ParameterItem"))))));
      // The leading "//" makes the search run over the whole document, not just below element. If
      // the parameter is missing, the field keeps "".
      parameter = ((XmlElement)(element.SelectSingleNode((parameterPath + "[@Name=\'BusAddress\']"), xml.NamespaceManager)));
      if ((parameter != null)) {
        m_BusAddress = xml.GetInformationByElement(parameter, "Value", "");
      }
      parameter = ((XmlElement)(element.SelectSingleNode((parameterPath + "[@Name=\'UserComment\']"), xml.NamespaceManager)));
      if ((parameter != null)) {
        m_AdditionalInfo = xml.GetInformationByElement(parameter, "Value", "");
      }
      funcval = true;
      return funcval;
    }
    
    internal string SubsystemId {
      get {
        return m_SubsystemId;
      }
    }
    
    internal string SubsystemName {
      get {
        return m_SubsystemName;
      }
    }
    
    internal string DeviceReference {
      get {
        return m_DeviceReference;
      }
    }
    
    internal string DeviceName {
      get {
        return m_DeviceName;
      }
    }
    
    internal bool DeviceSelected {
      get {
        return m_DeviceSelected;
      }
    }
    
    internal string BusAddress {
      get {
        return m_BusAddress;
      }
    }
    
    internal string AdditionalInfo {
      get {
        return m_AdditionalInfo;
      }
    }
  }
}
