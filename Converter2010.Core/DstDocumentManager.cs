/*
 * Opens a destination document in three steps: it finds the document's module through
 * DstModuleManager, asks that module for the document by ID, and opens it before returning it.
 * Closing all documents is handed to DstModuleManager, which closes all modules.
 */
using System.Collections.Generic;

namespace Converter2010.Core
{
    public static class DstDocumentManager
    {
        private static Dictionary<string, IDstDocument> _documents = new Dictionary<string, IDstDocument>();

        public static IDstDocument CreateDocument(string moduleID, string documentID)
        {

            DstModule module = DstModuleManager.GetModule(moduleID);

            // When the module lookup returns null, CantAccessModule is called with the module's
            // title, looked up by ID.
            if (module == null)
            {
                DstModule.CantAccessModule(DstModuleManager.GetModuleTitle(moduleID), null);
            }

            IDstDocument document = module.GetDstDocument(documentID);

            document.Open();

            return document;

        }

        public static void CloseAll()
        {
            DstModuleManager.CloseAll();
        }



    }
}
