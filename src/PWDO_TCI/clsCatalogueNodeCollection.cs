/*
 * Keyed store of catalogue nodes, exposed through the catalogue node collection interface. Nodes
 * are added internally under their descriptor id. The interface side reads a node by the index
 * object and reports the count, giving null or 0 once the object is disposed. Each member traces
 * entry and exit and reports exceptions through modDebug instead of throwing them.
 */
using PWID;
using PWUtil4;
using PWCommon;

namespace PWDO_TCI {
  public class clsCatalogueNodeCollection : clsPWBase, IPACTwareCatalogueNodeCollection {
    
    private clsCollection m_Col;
    
    public clsCatalogueNodeCollection() {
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
    
    internal bool Add(IPACTwareCatalogueNode node) {
      bool funcval = false;
      try {
        modDebug.TraceIn();
        // The key is the node's descriptor id, so the node must also implement
        // IPACTwareDescriptor. Otherwise the cast throws, the exception is reported, and false is
        // returned.
        funcval = m_Col.Add(node, ((IPACTwareDescriptor)(node)).id, null, null);
        modDebug.TraceOut();
      }
      catch(System.Exception  e){
        modDebug.ShowExeption(e);
      }
      return funcval;
    }
    
    IPACTwareCatalogueNode IPACTwareCatalogueNodeCollection.Item(object index) {
      IPACTwareCatalogueNode funcval = null;
      try {
        modDebug.TraceIn();
        if ((!IsDisposed)) {
          // An entry that is not a catalogue node comes back as null because of the "as" cast.
          funcval = (m_Col.Item(index, null) as IPACTwareCatalogueNode);
        }
        modDebug.TraceOut();
      }
      catch(System.Exception  e){
        modDebug.ShowExeption(e);
      }
      return funcval;
    }
    
    int IPACTwareCatalogueNodeCollection.Count {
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
