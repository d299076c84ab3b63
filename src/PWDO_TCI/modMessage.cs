/*
 * Message ids for this component, with built-in English fallback texts. GetMessage first looks up
 * the text for an id in the "Errors" section of the language data, then uses the built-in text,
 * and finally builds an "Unknown message id" string. ShowMessage takes the caption from language
 * data, merges fstr into the text's %s placeholders, formats it, and shows it through the UI
 * kernel, returning the kernel's button result.
 */
using PWUtil4;
using PWID;
using PWCommon;

namespace PWDO_TCI {
  internal class modMessage {
    
    internal const int MSG_NO_TPF_FILE_PASSED = 101;
    
    internal const int MSG_NO_TPF_FILE_NOT_EXIST = 102;
    
    internal const int MSG_ONLY_ONE_TCI_OBJECT = 103;
    
    internal const int MSG_NO_TCI_COMMUNICATION_AVAILABLE = 104;
    
    internal const int MSG_TCI_REGISTRY_UPDATE_FAILURE = 105;
    
    internal const int MSG_NO_TCI_COMMUNICATION_INIT_ERROR = 106;
    
    public static string GetMessage(clsLanguage mlanguage, int id) {
      string funcval = "";
      // An empty translation counts as missing. Example: id 104 with no translation gives the
      // built-in sentence, and id 200 gives "Unknown message id 200".
      funcval = mlanguage.GetString("Errors", id.ToString(), "");
      if ((funcval == "")) {
        switch (id) {
          case modMessage.MSG_NO_TCI_COMMUNICATION_AVAILABLE:
            funcval = "Connection is not possible. There is no TCI communication object available!";
            break;
          case modMessage.MSG_NO_TCI_COMMUNICATION_INIT_ERROR:
            funcval = "Error initializing communication server %s! Error: %s";
            break;
          case modMessage.MSG_NO_TPF_FILE_PASSED:
            funcval = "No TPF-File passed from Engineering Tool. TCI support will be disabled!";
            break;
          case modMessage.MSG_NO_TPF_FILE_NOT_EXIST:
            funcval = "TPF-File <%s> does not exist!";
            break;
          case modMessage.MSG_ONLY_ONE_TCI_OBJECT:
            funcval = "TCI project node is already added to project!";
            break;
          case modMessage.MSG_TCI_REGISTRY_UPDATE_FAILURE:
            funcval = "Unable to update TCI registry! Reason: %s";
            break;
        }
      }
      if ((funcval == "")) {
        funcval = ("Unknown message id " + id.ToString());
      }
      return funcval;
    }
    
    public static PACTwareEnumMessageReturn ShowMessage(clsLanguage mlanguage, IPACTwareUIKernel kernel, int id, PACTwareEnumMessageTypes buttons, string fstr) {
      string frm, str;
      // The caption falls back to "PACTware" when the language data has no entry.
      frm = mlanguage.GetString("frmMessage", "frmMessage", "PACTware");
      str = GetMessage(mlanguage, id);
      // Several texts contain %s placeholders; fstr is merged in before the final formatting step.
      str = clsStringUtil.FillString(str, fstr);
      str = clsStringUtil.FormatString(str);
      return kernel.ShowMessageBox(null, str, frm, buttons);
    }
  }
}
