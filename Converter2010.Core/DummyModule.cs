/*
 * Acts as a destination module whose only document is a placeholder entry. The module and its
 * document both give the display name "Не выбран" (Russian for "not selected"), and "dummy" as
 * their ProgId and ID. GetDstDocumentList builds a fresh list holding one new placeholder document
 * on each call. Element lookups on that document return null.
 */
using System;

namespace Converter2010.Core
{
    public class DummyModule: IDstModule
    {
        /// <summary>
        /// The placeholder document handed out by GetDstDocumentList. Its ID, Name and two element
        /// lookups return fixed values.
        /// </summary>
        private class DummyDoc : IDstDocument
        {

            #region IDstDocument Members

            public IElement Root
            {
                get { throw new NotImplementedException(); }
            }

            public string Description
            {
                get { throw new NotImplementedException(); }
            }

            public IElement GetElement(string path)
            {
                // No path resolves to an element, so callers always get null.
                return null;
            }

            public IElement GetElementByDataField(string path)
            {
                return null;
            }
            
            public void Open(string id)
            {
                throw new NotImplementedException(); 
            }

            public void Open()
            {
                throw new NotImplementedException(); 
            }

            public void Close()
            {
                throw new NotImplementedException(); 
            }

            #endregion

            #region IDocumentBase Members

            public string ID
            {
                get { return "dummy"; }
            }

            public string ModuleName
            {
                get { throw new NotImplementedException(); }
            }

            public string ModuleID
            {
                get { throw new NotImplementedException(); }
            }

            public string Name
            {
                get
                {
                    return "Не выбран";
                }
                // The setter discards any value, so Name stays fixed.
                set
                {
                    
                }
            }

            #endregion
        }
        #region IDstModule Members

        public string Name
        {
            get { return "Не выбран"; }
        }

        public string ProgId
        {
            get { return "dummy"; }
        }

        public DstDocumentList GetDstDocumentList()
        {
            // A new list and a new document are created on each call, so callers never share an
            // instance.
            DstDocumentList DstDocumentList = new DstDocumentList();

            DstDocumentList.Add(new DummyDoc());

            return DstDocumentList;
        }

        public IDstDocument GetDstDocument(string docId)
        {
            throw new NotImplementedException(); 
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public string OpenDocProgId
        {
            get { throw new NotImplementedException(); }
        }

        public string ProgOkValue
        {
            get { throw new NotImplementedException(); }
        }

        #endregion
    }
}
