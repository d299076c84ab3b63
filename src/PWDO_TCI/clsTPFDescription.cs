/*
 * Holds a TCI description read from an XML file: the communication server ProgID, the PLC name and
 * a list of clsTPFDevice entries with their subsystem ID and name. CreateObject is the only way to
 * build one. It runs LoadDescription and returns null if that reports failure. Callers walk
 * DeviceList or look up a device by reference.
 */
using System.Collections;
using System.Xml;
using System.IO;

namespace PWDO_TCI {
    internal class clsTPFDescription : PWUtil4.clsPWBase {
        
        /// <summary>
        /// Stay empty when the General element is missing from the file.
        /// </summary>
        private string m_CommServerProgId = string.Empty;
        private string m_PLCName = string.Empty;

        /// <summary>
        /// Created anew at the start of each LoadDescription and set to null by Dispose.
        /// </summary>
        private ArrayList m_DeviceList;

        #region CONSTRUCTOR
        private clsTPFDescription() { }
        #endregion

        /// <summary>
        /// LoadDescription returns true whenever it finishes, so errors while reading or parsing
        /// the file reach the caller as exceptions rather than as null.
        /// </summary>
        internal static clsTPFDescription CreateObject(string file) {
            clsTPFDescription resTpfDesc = null;

            resTpfDesc = new clsTPFDescription();
            if (!resTpfDesc.LoadDescription(file)) {
                resTpfDesc.Dispose();
                resTpfDesc = null;
            }

            return resTpfDesc;
        }

        #region DISPOSE

        /// <summary>
        /// Releases only the device list. GetDeviceByReference checks IsDisposed before using it.
        /// </summary>
        protected override bool Dispose(bool disposing) {
            bool bResult = false;

            m_DeviceList = null;

            bResult = true;

            return bResult;
        }



        #endregion

        
        /// <summary>
        /// Reads the whole file into a string, hands it to the XML helper and collects devices
        /// subsystem by subsystem, in document order.
        /// </summary>
        private bool LoadDescription(string file) {
            bool bReturnValue = false;

            PWUtil4.clsXml xml = new PWUtil4.clsXml();
            StreamReader reader = null;
            string xmlFileString = string.Empty;
            XmlNodeList xnl = null;
            XmlElement xel = null;
            XmlNodeList subNl = null;
            string tmpSubsystemID = string.Empty;
            string tmpSubsystemName = string.Empty;
            clsTPFDevice tmpDevice = null;

            m_DeviceList = new ArrayList();
            
            // read the file
            reader = File.OpenText(file);
            xmlFileString = reader.ReadToEnd();
            reader.Close();

            // set it to the xml serivce
            xml.XmlStream = xmlFileString;

            // read communication services
            xel = xml.SelectSingleNode("//x:InvocationInterface/x:General") as XmlElement;
            if (xel != null) {
                m_CommServerProgId = xml.GetInformationByElement(xel, "CommServer-ProgID", string.Empty);
                m_PLCName = xml.GetInformationByElement(xel, "PlcName", string.Empty);
            }

            // read the xml document
            xnl = xml.SelectNodes("//x:InvocationInterface/x:SubsystemList/x:SubsystemItem", xml.NamespaceManager);
            if (xnl != null) {
                foreach (XmlElement subEl in xnl) {
                    tmpSubsystemID = xml.GetInformationByElement(subEl, "ID", string.Empty);
                    tmpSubsystemName = xml.GetInformationByElement(subEl, "Name", string.Empty);
                    // The query starts at the document root and picks the DeviceItems under the
                    // SubsystemItem whose ID attribute equals this subsystem's ID.
                    subNl = subEl.SelectNodes("//x:InvocationInterface/x:SubsystemList/x:SubsystemItem[@ID='" + tmpSubsystemID + "']/x:DeviceList/x:DeviceItem", xml.NamespaceManager);

                    foreach (XmlElement deviceEl in subNl) {
                        // Each device is given its subsystem's ID and name; entries for which
                        // CreateObject returns null are skipped.
                        tmpDevice = clsTPFDevice.CreateObject(xml, deviceEl, tmpSubsystemID, tmpSubsystemName);
                        if (tmpDevice != null) {
                            m_DeviceList.Add(tmpDevice);
                        }
                    }

                }
            }

            bReturnValue = true;

            return bReturnValue;
        }
        
        /// <summary>
        /// Linear search using ordinal string equality. Returns the first match, or null when there
        /// is no match or the object is disposed.
        /// </summary>
        internal clsTPFDevice GetDeviceByReference(string deviceref) {
            clsTPFDevice resDev = null;
            if (!this.IsDisposed) {
                clsTPFDevice tmpDev = null;
                for (int i = 0; i < m_DeviceList.Count; i++) {
                    tmpDev = (clsTPFDevice)m_DeviceList[i];
                    if (tmpDev.DeviceReference == deviceref) {
                        resDev = tmpDev;
                        break;
                    }

                }
            }

            return resDev;
        }

        /// <summary>
        /// Returns the live list, not a copy; every element is a clsTPFDevice.
        /// </summary>
        internal ArrayList DeviceList {
            get {
                return m_DeviceList;
            }
        }

        internal string PLCName {
            get {
                return m_PLCName;
            }
        }

        internal string CommServerProgId {
            get {
                return m_CommServerProgId;
            }
        }
    }
}
