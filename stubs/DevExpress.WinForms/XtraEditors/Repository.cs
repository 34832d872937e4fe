// Stand-in for the DevExpress WinForms controls (v14.1), which cannot be had here; built on Mono's own Windows Forms.
// DevExpress.XtraEditors.Repository: editor settings ("repository items") shared by standalone editors and tree cells.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>
    /// Settings of an editor. A plain RepositoryItem used as a tree cell editor shows nothing and
    /// cannot be edited.
    /// </summary>
    public class RepositoryItem : ISupportInitialize
    {
        private bool _readOnly;
        private EventHandler _editValueChanged;
        private EventHandler _changed;

        public string Name { get; set; }

        public bool AutoHeight { get; set; }

        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                _readOnly = value;
                OnChanged();
            }
        }

        public event EventHandler EditValueChanged
        {
            add { _editValueChanged += value; }
            remove { _editValueChanged -= value; }
        }

        /// <summary>Raised for the owning standalone editor when a setting changes.</summary>
        internal event EventHandler Changed
        {
            add { _changed += value; }
            remove { _changed -= value; }
        }

        internal void RaiseEditValueChanged(object sender)
        {
            if (_editValueChanged != null) _editValueChanged(sender, EventArgs.Empty);
        }

        protected internal void OnChanged()
        {
            if (_changed != null) _changed(this, EventArgs.Empty);
        }

        /// <summary>A copy with its own buttons and items; event handlers are shared with the original.</summary>
        public virtual RepositoryItem Clone()
        {
            var copy = (RepositoryItem)MemberwiseClone();
            copy._changed = null;
            copy.CopyCollectionsFrom(this);
            return copy;
        }

        internal virtual void CopyCollectionsFrom(RepositoryItem source)
        {
        }

        /// <summary>
        /// BeginInit does nothing in this stub, so every setting changed before EndInit still
        /// raises Changed at once; in DevExpress a repository item holds such change notifications
        /// back until EndInit.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
            OnChanged();
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        private MaskProperties _mask = new MaskProperties();

        public MaskProperties Mask { get { return _mask; } }

        internal override void CopyCollectionsFrom(RepositoryItem source)
        {
            base.CopyCollectionsFrom(source);
            var s = ((RepositoryItemTextEdit)source)._mask;
            _mask = new MaskProperties { EditMask = s.EditMask, MaskType = s.MaskType, AutoComplete = s.AutoComplete };
        }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        private EditorButtonCollection _buttons;
        private ButtonPressedEventHandler _buttonClick;

        public RepositoryItemButtonEdit()
        {
            _buttons = NewButtons();
        }

        public EditorButtonCollection Buttons { get { return _buttons; } }

        public event ButtonPressedEventHandler ButtonClick
        {
            add { _buttonClick += value; }
            remove { _buttonClick -= value; }
        }

        /// <summary>Raises ButtonClick unless the item is read-only.</summary>
        internal void RaiseButtonClick(object sender, EditorButton button)
        {
            if (ReadOnly) return;
            if (_buttonClick != null) _buttonClick(sender, new ButtonPressedEventArgs(button));
        }

        private EditorButtonCollection NewButtons()
        {
            var b = new EditorButtonCollection();
            b.Changed += delegate { OnChanged(); };
            return b;
        }

        internal override void CopyCollectionsFrom(RepositoryItem source)
        {
            base.CopyCollectionsFrom(source);
            _buttons = NewButtons();
            _buttons.CopyFrom(((RepositoryItemButtonEdit)source)._buttons);
        }
    }

    public class RepositoryItemComboBox : RepositoryItemButtonEdit
    {
        private ComboBoxItemCollection _items = new ComboBoxItemCollection();

        public ComboBoxItemCollection Items { get { return _items; } }

        private TextEditStyles _textEditStyle;

        public TextEditStyles TextEditStyle
        {
            get { return _textEditStyle; }
            set { _textEditStyle = value; OnChanged(); }
        }

        internal override void CopyCollectionsFrom(RepositoryItem source)
        {
            base.CopyCollectionsFrom(source);
            _items = new ComboBoxItemCollection();
            _items.CopyFrom(((RepositoryItemComboBox)source)._items);
        }
    }

    /// <summary>Cells show the image of the item whose value equals the cell value, then its text.</summary>
    public class RepositoryItemImageComboBox : RepositoryItemButtonEdit
    {
        private ImageComboBoxItemCollection _items = new ImageComboBoxItemCollection();

        public ImageComboBoxItemCollection Items { get { return _items; } }

        public object SmallImages { get; set; }

        public object LargeImages { get; set; }

        internal Image GetImage(int index)
        {
            var ic = (SmallImages ?? LargeImages) as DevExpress.Utils.ImageCollection;
            if (ic != null) return ic.Images[index];
            var il = (SmallImages ?? LargeImages) as ImageList;
            return il != null && index >= 0 && index < il.Images.Count ? il.Images[index] : null;
        }

        internal override void CopyCollectionsFrom(RepositoryItem source)
        {
            base.CopyCollectionsFrom(source);
            _items = new ImageComboBoxItemCollection();
            _items.CopyFrom(((RepositoryItemImageComboBox)source)._items);
        }
    }

    public class RepositoryItemPopupBase : RepositoryItemButtonEdit
    {
        public Size PopupFormMinSize { get; set; }

        public bool PopupSizeable { get; set; }
    }

    /// <summary>
    /// A drop-down list over DataSource: rows show DisplayMember, the edit value is the row's
    /// ValueMember (or the row itself when ValueMember is empty).
    /// </summary>
    public class RepositoryItemLookUpEdit : RepositoryItemPopupBase
    {
        private LookUpColumnInfoCollection _columns = new LookUpColumnInfoCollection();
        private object _dataSource;
        private string _displayMember;
        private string _valueMember;
        private int _updateCount;

        public LookUpColumnInfoCollection Columns { get { return _columns; } }

        public object DataSource
        {
            get { return _dataSource; }
            set { _dataSource = value; Update(); }
        }

        public string DisplayMember
        {
            get { return _displayMember; }
            set { _displayMember = value; Update(); }
        }

        public string ValueMember
        {
            get { return _valueMember; }
            set { _valueMember = value; Update(); }
        }

        public string NullText { get; set; }
        public int ActionButtonIndex { get; set; }
        public bool ShowFooter { get; set; }
        public bool ShowHeader { get; set; }

        public void BeginUpdate()
        {
            _updateCount++;
        }

        public void EndUpdate()
        {
            if (_updateCount > 0) _updateCount--;
            Update();
        }

        private void Update()
        {
            if (_updateCount == 0) OnChanged();
        }

        internal IList GetRows()
        {
            return _dataSource == null ? null : ListBindingHelper.GetList(_dataSource) as IList;
        }

        internal static object GetMember(object row, string member)
        {
            if (row == null || string.IsNullOrEmpty(member)) return row;
            var pd = TypeDescriptor.GetProperties(row)[member];
            return pd != null ? pd.GetValue(row) : null;
        }

        internal object GetRowValue(object row)
        {
            return GetMember(row, _valueMember);
        }

        internal string GetRowText(object row)
        {
            string member = string.IsNullOrEmpty(_displayMember) && _columns.Count > 0 ? _columns[0].FieldName : _displayMember;
            var v = GetMember(row, member);
            return v == null ? "" : v.ToString();
        }

        /// <summary>Text of the row whose value equals the given value; empty when there is none.</summary>
        internal string GetDisplayText(object value)
        {
            if (value == null || value == DBNull.Value) return "";
            var rows = GetRows();
            if (rows != null)
                foreach (var row in rows)
                    if (Equals(GetRowValue(row), value)) return GetRowText(row);
            return value.ToString();
        }

        internal override void CopyCollectionsFrom(RepositoryItem source)
        {
            base.CopyCollectionsFrom(source);
            _columns = new LookUpColumnInfoCollection();
            _columns.CopyFrom(((RepositoryItemLookUpEdit)source)._columns);
        }
    }

    public class RepositoryItemPopupContainerEdit : RepositoryItemPopupBase
    {
        public PopupContainerControl PopupControl { get; set; }

        public Size PopupFormSize { get; set; }
    }

    /// <summary>The editors a tree list or grid can use in its cells, found by Name.</summary>
    public class RepositoryItemCollection : IEnumerable
    {
        private readonly List<RepositoryItem> _items = new List<RepositoryItem>();

        public RepositoryItem this[string name]
        {
            get
            {
                foreach (var i in _items) if (i.Name == name) return i;
                return null;
            }
        }

        public int Add(RepositoryItem item)
        {
            if (!_items.Contains(item)) _items.Add(item);
            return _items.IndexOf(item);
        }

        public void AddRange(RepositoryItem[] items)
        {
            foreach (var i in items) Add(i);
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }
}
