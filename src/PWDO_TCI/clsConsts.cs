using System;

namespace PWDO_TCI
{
	// Konstanten-Klasse
	internal class clsConsts
	{
		#region Globals

		// Component name
		// used for registry key and visual component name
		internal const string CCOMPONENT_NAME = "PWDO_TCI";		// Pfad für Registry-Eintrag, nicht ändern !!!

		// Componentent CLSID
		// Registry : PACTware/Components/{CComponentName}/ClassId
		internal const string CCOMPONENT_CLASSID = "{767A7544-0312-4EAA-A1DE-6A46FA9D5977}";

		// Addin's CLSID
		internal const string CCLASSID_ADDIN = "{41A8E35D-F73D-4A69-B8E7-BC335E60FD0D}";

		// Controls CLSIDs
		internal const string CCLASSID_CTRL_ABOUT = "{0E912FBA-DA4D-4641-A762-8A8AFDC0B426}";
		/// <summary>
		/// Descriptor id returned by ctrlSelectDevice.IPACTwareDescriptor_id.
		/// </summary>
		internal const string CCLASSID_CTRL_SELECTDEVICE = "{0E912FBA-DA4D-4641-A762-8A8AFDC0B426}";
		/// <summary>
		/// Descriptor id for the device info control.
		/// </summary>
		internal const string CCLASSID_CTRL_DEVICEINFO = "{0A065644-9EAE-44F0-9C86-A1AB20EA3253}";

		// UserinterfaceTypeinfo-Konstanten
		internal const string CUI_SELECT_TCI_DEVICE = "#######SELECT_TCI_DEVICE########";
		/// <summary>
		/// Typeinfo strings that identify which user interface is requested. They are compared as
		/// exact text.
		/// </summary>
		internal const string CUI_SHOW_TCI_DEVICE_INFO = "#######SHOW_TCI_DEVICE_INFO########";

		// Katalogdaten
		internal const string CTCI_VENDOR = "PACTware Consortium e.V.";
		/// <summary>
		/// Catalogue display strings for the TCI device entry.
		/// </summary>
		internal const string CTCI_DEVICE_NAME = "TCI Communication";
		internal const string CTCI_CATALOGUE_DESC = "TCI communication interface";
		internal const string CTCI_GROUP = "TCI";

		// Aktualisierung der XML-Dateien bei Schemawechsel erzwingen
		internal const string CAKTVERSION = "1";

		// Catalogue properties
		internal const string CCAT_VERSION = "Version";
		/// <summary>
		/// Catalogue property names. They hold the same text as the project node names below but
		/// are kept as separate constants so each set can change on its own.
		/// </summary>
		internal const string CCAT_DATAID = "DataId";
		internal const string CCAT_DATA = "Data";

		// Project node persistent data properties
		internal const string CPROJ_VERSION = "Version";
		/// <summary>
		/// Property names for project node persistent data.
		/// </summary>
		internal const string CPROJ_DATAID = "DataId";
		internal const string CPROJ_DATA = "Data";
		internal const string CPROJ_TAGNAME = "Tagname";
		internal const string CPROJ_SYSTEMTAG = "SystemTag";

		// PROFIBUS V1
		internal const string CPROFIBUSDPV1_ID = "{036D1499-387B-11D4-86E1-00E0987270B9}";
		/// <summary>
		/// Protocol identifier and its display name for PROFIBUS DPV1.
		/// </summary>
		internal const string CPROFIBUSDPV1_DESC = "Profibus_DPV1";

        // TCI application ID
        internal const string CTCI_APP_ID = "{4F4E43A1-4705-4C9B-9BB6-6DCED66EBAF0}";
		#endregion

		/// <summary>
		/// All members are constants, so an instance carries no state.
		/// </summary>
		internal clsConsts()
		{
		}
	}
}
