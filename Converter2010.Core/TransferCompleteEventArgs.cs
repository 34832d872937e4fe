/*
 * Event data holding three strings about a document, stored in readonly fields that are set only
 * by the constructor.
 */
using System;

namespace Converter2010.Core
{
    public class TransferCompleteEventArgs : EventArgs
    {
        public readonly string DocTypeId;
        public readonly string DocName;
        public readonly string DocForeignId;

        public TransferCompleteEventArgs(string docTypeId, string docName, string docForeignId)
        {
            DocTypeId = docTypeId;
            DocName = docName;
            DocForeignId = docForeignId;
        }
    }
}
