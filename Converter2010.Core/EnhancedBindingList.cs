using System.ComponentModel;

namespace Converter2010.Core
{
	/// <summary>
	/// class EnhancedBindingList.
	/// inherited from BindingList<T> and extended by event DeletingItem
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class EnhancedBindingList<T> : BindingList<T>
	{
	    #region Structs / Classes / External data types

        /// <summary>
        /// use class as interface tag to determinate it if Item is an EnhancedBindingList<T> type
        /// </summary>
        public interface IChildsAsEnhancedBindingList
        {
            EnhancedBindingList<T> ChildsAsEnhanceBindingList { get; }
        }

        #endregion

        #region interface - connected methods / properties

        /// <summary>
        /// raise/unraise list events. dive way to raise events by items.
        /// </summary>
        public new bool RaiseListChangedEvents
        {
            get
            {
                return base.RaiseListChangedEvents;
            }
            set
            {
                base.RaiseListChangedEvents = value;
                foreach (T item in this.Items)
                {
                    // if child is EnhancedBindingList also set up needed value
                    object obj = item;
                    if (obj is IChildsAsEnhancedBindingList)
                        ((IChildsAsEnhancedBindingList)obj).ChildsAsEnhanceBindingList.RaiseListChangedEvents = value;

                }
            }
        }
        
        /// <summary>
		/// event DeletingItem.
		/// Fired when  item deleting(but not deleted yet) from list.
		/// </summary>
		public event ListChangedEventHandler DeletingItem;
		protected virtual void OnItemDeleting(ListChangedEventArgs e)
		{
			if(DeletingItem != null)
				DeletingItem(this, e);
		}

		#endregion

        #region auxiliary(internal) methods and properties

		/// <summary>
		/// private rewritted method RemoveItem.
		/// Generate additional event to notify listeners about deleting items.
		/// </summary>
		/// <param name="index">delete Item index</param>
		protected override void RemoveItem(int index)
		{
			// DeletingItem is raised before the base removal, so handlers can still read the item
			// at that index.
			OnItemDeleting(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
        	base.RemoveItem(index);
		}

        #endregion
	}
}
