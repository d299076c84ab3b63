/*
 * Keyed store of project nodes. It is filled and emptied internally by descriptor id and read
 * through the project node collection interface. Add, Remove, Item and Count check IsDisposed and
 * then return false, null or 0 instead of touching the released inner collection. Exceptions are
 * reported through modDebug and produce the same default results.
 */
using PWUtil4;
using PWID;
using PWCommon;

namespace PWDO_TCI {
  public class clsProjectNodeCollection : clsPWBase, IPACTwareProjectNodeCollection {
    
    private clsCollection m_Col;
    
    public clsProjectNodeCollection() {
      m_Col = new clsCollection();
    }
    
    protected override bool Dispose(bool disposing) {
      bool funcval = false;
      try {
        modDebug.TraceIn();
        m_Col = null;
        funcval = true;
        modDebug.TraceOut();
      }
      catch(System.Exception  e){
        modDebug.ShowExeption(e);
      }
      return funcval;
    }
    
    internal bool Add(IPACTwareProjectNode node) {
      bool funcval = false;
      try {
        modDebug.TraceIn();
        if ((!IsDisposed)) {
          // The key is the descriptor id, so the node must implement IPACTwareDescriptor.
          // Otherwise the cast throws, the exception is reported, and false is returned.
          funcval = m_Col.Add(node, ((IPACTwareDescriptor)(node)).id, null, null);
        }
        modDebug.TraceOut();
      }
      catch(System.Exception  e){
        modDebug.ShowExeption(e);
      }
      return funcval;
    }
    
    internal bool Remove(IPACTwareProjectNode node) {
      bool funcval = false;
      try {
        modDebug.TraceIn();
        if ((!IsDisposed)) {
          // Removal goes by descriptor id, not by reference. Passing any node with the same id
          // removes the stored one.
          funcval = m_Col.Remove(((IPACTwareDescriptor)(node)).id);
        }
        modDebug.TraceOut();
      }
      catch(System.Exception  e){
        modDebug.ShowExeption(e);
      }
      return funcval;
    }
    
    IPACTwareProjectNode IPACTwareProjectNodeCollection.Item(object index) {
      IPACTwareProjectNode funcval = null;
      try {
        modDebug.TraceIn();
        if ((!IsDisposed)) {
          // An entry that is not a project node comes back as null because of the "as" cast.
          funcval = (m_Col.Item(index, null) as IPACTwareProjectNode);
        }
        modDebug.TraceOut();
      }
      catch(System.Exception  e){
        modDebug.ShowExeption(e);
      }
      return funcval;
    }
    
    int IPACTwareProjectNodeCollection.Count {
      get {
        int funcval = 0;
        if ((!IsDisposed)) {
          funcval = m_Col.Count;
        }
        return funcval;
      }
    }
  }
}
