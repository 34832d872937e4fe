/*
 * A binding list of destination documents that can be built around an existing list or extended in
 * bulk. Each item added through AddItems goes through Add, so it raises the usual BindingList
 * change notification.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Converter2010.Core
{
    public class DstDocumentList : BindingList<IDstDocument>
    {
        public DstDocumentList() { }

        /// <summary>
        /// BindingList wraps the passed list rather than copying it, so items added here also land
        /// in that list.
        /// </summary>
        public DstDocumentList(IList<IDstDocument> list)
            : base(list)
        {

        }

        public void AddItems(IList<IDstDocument> list)
        {
            foreach (IDstDocument item in list)
            {
                this.Add(item);
            }
        }
    }
}
