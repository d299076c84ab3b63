/*
 * Static logging hub for the component. Initialize runs once: it caches the kernel's error-handler
 * and log interfaces, stores the calling assembly's name, and creates a COM trace object, but only
 * when a window with a fixed title is open. ShowData sends each message to that trace object,
 * prefixed with the current nesting depth, and also to the kernel log. TraceIn and TraceOut
 * bracket method bodies and move the shared depth counter up and down. ShowExeption reports an
 * exception together with the name of the method that caught it. Dispose clears the cached objects
 * and the initialized flag, so Initialize can run again.
 */
using PWUtil4;
using PWID;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PWCommon {
  internal class modDebug {
    
    /// <summary>
    /// Passing the class name as an int lets callers pass 0, so the window is matched by its title
    /// alone.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "FindWindow", CharSet = CharSet.Auto)]
    internal static extern IntPtr FindWindow(int lpClassName, string lpWindowName);
    
    private static object m_TracObj = null;
    
    private static bool m_Initialized = false;
    
    /// <summary>
    /// Shared nesting counter. TraceIn raises it and TraceOut lowers it, never below 0. ShowData
    /// uses it for the "[NN]" prefix, and ShowExeption uses it for indentation.
    /// </summary>
    private static int m_StackDepth = 0;
    
    private static string m_Name = "";
    
    private static clsDebug m_DebugClass = null;
    
    private static IPACTwareErrorHandler m_PWBOError = null;
    
    private static IPACTwareLog m_PWBOLog = null;
    
    internal modDebug() {
    }
    
    public static void Dispose() {
      m_TracObj = null;
      m_Initialized = false;
      m_DebugClass = null;
      m_PWBOError = null;
      m_PWBOLog = null;
    }
    
    public static void Initialize(IPACTwareKernel pwbo) {
      Assembly asm = null;
      string rest = "";
      // Later calls return at once, so the first caller's assembly name and kernel interfaces are
      // kept.
      if (m_Initialized) {
        return;
      }
      try {
        // If the kernel lacks either interface, the cast throws and both fields are nulled, even
        // if the first cast succeeded. Logging then skips the kernel.
        m_PWBOError = ((IPACTwareErrorHandler)(pwbo));
        m_PWBOLog = ((IPACTwareLog)(pwbo));
      }
      catch {
        m_PWBOError = null;
        m_PWBOLog = null;
      }
      asm = Assembly.GetCallingAssembly();
      m_Name = asm.FullName;
      m_Name = clsStringUtil.NextString(ref m_Name, ",", ref rest, true);
      m_DebugClass = new clsDebug();
      if ((FindWindow(0, "SELBERO Debug Tracer") != IntPtr.Zero)) {
        try {
          // If the ProgID is not registered or the object cannot be created, the failure is
          // swallowed and tracing stays off.
          m_TracObj = Activator.CreateInstance(Type.GetTypeFromProgID("FSDebugTrace.clsDebugTrace"));
        }
        catch {
        }
      }
      m_Initialized = true;
    }
    
    public static void ShowData(PROT typ, string datastr) {
      PACTwareEnumLogTyp logtyp;
      try {
        if ((m_TracObj != null)) {
          object[] args = new object[3];
          args[0] = m_Name;
          args[1] = (int)typ;
          // Example: a depth of 3 and a datastr of "x" give " [03] x".
          args[2] = (" [" + (m_StackDepth.ToString().PadLeft(2, '0') + ("] " + datastr)));
          m_TracObj.GetType().InvokeMember("ShowData", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, m_TracObj, args);
        }
      }
      catch {
        // The first failure of the trace call drops the trace object, so later calls skip it.
        m_TracObj = null;
      }
      if ((m_PWBOLog != null)) {
        // Only ERROR and TRACE map to their own log types; any other PROT value is logged as Info.
        switch (typ) {
          case PROT.ERROR:
            logtyp = PACTwareEnumLogTyp.Error;
            break;
          case PROT.TRACE:
            logtyp = PACTwareEnumLogTyp.Trace;
            break;
          default:
            logtyp = PACTwareEnumLogTyp.Info;
            break;
        }
        m_PWBOLog.Add(m_DebugClass, logtyp, datastr);
      }
    }
    
    public static void ShowExeption(System.Exception exp) {
      try {
        // Frame 1 is the method that called ShowExeption, normally the method whose catch block is
        // reporting.
        StackFrame frame = new StackFrame(1);
        MethodBase method = null;
        bool shown = true;
        string indent = "";
        method = frame.GetMethod();
        for (int i = 0; (i < m_StackDepth); i++) {
          indent += " ";
        }
        ShowData(PROT.ERROR, (indent + ("ERROR: " + exp.Message)));
        if ((m_PWBOError != null)) {
          try {
            m_PWBOError.Add(m_DebugClass, ("!!!!! Unhandled PACTware Exception !!!!\r\n\r\nMETHOD: " 
                    + (method.ReflectedType.Name + ("->" + (method.Name + ("\r\nERROR : " + exp.ToString()))))));
          }
          catch {
            shown = false;
          }
        } else {
          // Without an error handler, or when Add throws, the report falls back to a modal message
          // box titled with the assembly name.
          shown = false;
        }
        if (!shown) {
          MessageBox.Show(("!!!!! Unhandled PACTware Exception !!!!\r\n\r\nMETHOD: " 
                  + (method.ReflectedType.Name + ("->" + (method.Name + ("\r\nERROR : " + exp.ToString()))))), m_Name, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
      }
      catch {
      }
    }
    
    public static void TraceIn() {
      try {
        StackFrame frame = new StackFrame(1);
        MethodBase method = frame.GetMethod();
        ShowData(PROT.TRACE, ("+" + (method.ReflectedType.Name + ("->" + method.Name))));
        // Depth is raised after the entry line is written, and TraceOut lowers it before writing.
        // This way the "+" and "-" lines of one method show the same depth.
        m_StackDepth++;
      }
      catch {
      }
    }
    
    public static void TraceOut() {
      try {
        StackFrame frame = new StackFrame(1);
        m_StackDepth--;
        // The floor keeps the prefix from going negative when TraceOut calls outnumber TraceIn
        // calls.
        if ((m_StackDepth < 0)) {
          m_StackDepth = 0;
        }
        MethodBase method = frame.GetMethod();
        string str = (method.ReflectedType.Name + ("->" + method.Name));
        ShowData(PROT.TRACE, ("-" + str));
      }
      catch {
      }
    }
  }
}
