// Stand-in for the COM server "Declarant.clsPRILEDOR_Dcl" of the maker's declaration program
// (outside code that cannot be had here). The core calls it late-bound (InvokeMember) for
// classifier look-ups (DclClfModule) and to attach documents to a declaration (DocsBindHelper).
// It is ready at once, but holds no classifier data and no document folders: every look-up
// answers "not found" and every attach answers "not attached".
using System.Runtime.InteropServices;

namespace Declarant
{
    [ComVisible(true)]
    [ProgId("Declarant.clsPRILEDOR_Dcl")]
    public class clsPRILEDOR_Dcl
    {
        /// <summary>Result code of a call that succeeded (also the "ready" state).</summary>
        public int gcDclOk { get { return 0; } }

        /// <summary>Result code of a look-up that found nothing.</summary>
        public const int NotFound = -1;

        /// <summary>Result of AttachEDDocToFolder when nothing was attached (no database here).</summary>
        public const int NotAttached = -1;

        /// <summary>State polled until it equals gcDclOk: ready at once.</summary>
        public int IsReady { get { return gcDclOk; } }

        /// <summary>Id of the Russian firms classifier.</summary>
        public string gcDclClfRussianFirms { get { return "RussianFirms"; } }

        /// <summary>String compare mode "contains" (read as Int16 by the caller).</summary>
        public short gcDclStrCompMid { get { return 1; } }

        /// <summary>String compare mode "equal" (read as Int16 by the caller).</summary>
        public short gcDclStrCompEqual { get { return 0; } }

        /// <summary>
        /// Looks up a classifier record. The key arguments are arrays (names, values, compare
        /// modes); on success result gets a 2-row object[,] of field names and values. No
        /// classifier data exists here: answers NotFound and leaves result null.
        /// </summary>
        public int GetClfInfo(string clfID, object keyNames, object keyValues, object compareModes, ref object result)
        {
            result = null;
            return NotFound;
        }

        /// <summary>
        /// Attaches document edDocObjectID to folder (declaration) folderObjectID; 0 means attached.
        /// No document database exists here: answers NotAttached.
        /// </summary>
        public int AttachEDDocToFolder(string folderObjectID, string edDocObjectID)
        {
            return NotAttached;
        }
    }
}
