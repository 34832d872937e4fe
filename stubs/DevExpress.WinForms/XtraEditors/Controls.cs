// Stand-in for the DevExpress WinForms controls (v14.1), which cannot be had here; built on Mono's own Windows Forms.
// DevExpress.XtraEditors.Controls: editor buttons, item collections, event arguments and the localizer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, HotFlat }

    public enum ButtonPredefines { Ellipsis, Glyph, Combo, Delete, Up, Down }

    public enum TextEditStyles { Standard, DisableTextEditor }

    /// <summary>A button shown at the right of an editor (or of a tree cell using the editor).</summary>
    public class EditorButton
    {
        private bool _visible = true;

        public EditorButton() : this(ButtonPredefines.Ellipsis)
        {
        }

        public EditorButton(ButtonPredefines kind)
        {
            Kind = kind;
        }

        /// <summary>
        /// The superTip argument is dropped here, so the button shows no tooltip; a DevExpress
        /// EditorButton keeps it as its SuperTip and shows it on hover.
        /// </summary>
        public EditorButton(ButtonPredefines kind, Image image, SuperToolTip superTip) : this(kind)
        {
            Image = image;
        }

        internal event EventHandler Changed;

        public ButtonPredefines Kind { get; private set; }

        /// <summary>
        /// Here the image can be set only through the constructor; in DevExpress, Image is a public
        /// property that callers can read and change.
        /// </summary>
        internal Image Image { get; private set; }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                if (Changed != null) Changed(this, EventArgs.Empty);
            }
        }

        internal EditorButton Copy()
        {
            return new EditorButton(Kind) { Image = Image, _visible = _visible };
        }

        /// <summary>Draws the button face and the glyph of its kind.</summary>
        internal static void Draw(Graphics g, Rectangle r, EditorButton b, ButtonState state)
        {
            if (r.Width <= 0 || r.Height <= 0) return;
            ControlPaint.DrawButton(g, r, state);
            int cx = r.X + r.Width / 2, cy = r.Y + r.Height / 2;
            Color fg = SystemColors.ControlText;
            switch (b.Kind)
            {
                case ButtonPredefines.Combo:
                case ButtonPredefines.Down:
                    using (var br = new SolidBrush(fg))
                        g.FillPolygon(br, new[] { new Point(cx - 4, cy - 2), new Point(cx + 4, cy - 2), new Point(cx, cy + 2) });
                    break;
                case ButtonPredefines.Up:
                    using (var br = new SolidBrush(fg))
                        g.FillPolygon(br, new[] { new Point(cx - 4, cy + 2), new Point(cx + 4, cy + 2), new Point(cx, cy - 2) });
                    break;
                case ButtonPredefines.Delete:
                    using (var p = new Pen(Color.Firebrick, 2))
                    {
                        g.DrawLine(p, cx - 3, cy - 3, cx + 3, cy + 3);
                        g.DrawLine(p, cx - 3, cy + 3, cx + 3, cy - 3);
                    }
                    break;
                case ButtonPredefines.Glyph:
                    if (b.Image != null)
                    {
                        int w = Math.Min(b.Image.Width, r.Width - 2), h = Math.Min(b.Image.Height, r.Height - 2);
                        g.DrawImage(b.Image, new Rectangle(cx - w / 2, cy - h / 2, w, h));
                    }
                    break;
                default:
                    using (var br = new SolidBrush(fg))
                        for (int i = -1; i <= 1; i++)
                            g.FillRectangle(br, cx + i * 4 - 1, cy + 2, 2, 2);
                    break;
            }
        }
    }

    public class EditorButtonCollection : IEnumerable
    {
        private readonly List<EditorButton> _items = new List<EditorButton>();

        internal event EventHandler Changed;

        public EditorButton this[int index] { get { return _items[index]; } }

        public void Add(EditorButton button)
        {
            _items.Add(button);
            button.Changed += OnChanged;
            OnChanged(this, EventArgs.Empty);
        }

        public void AddRange(EditorButton[] buttons)
        {
            foreach (var b in buttons) Add(b);
        }

        internal void CopyFrom(EditorButtonCollection source)
        {
            foreach (var b in source._items) Add(b.Copy());
        }

        internal IEnumerable<EditorButton> VisibleButtons()
        {
            foreach (var b in _items) if (b.Visible) yield return b;
        }

        private void OnChanged(object sender, EventArgs e)
        {
            if (Changed != null) Changed(this, EventArgs.Empty);
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button)
        {
            Button = button;
        }

        public EditorButton Button { get; private set; }
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class CloseUpEventArgs : EventArgs
    {
        public CloseUpEventArgs(bool acceptValue)
        {
            AcceptValue = acceptValue;
        }

        public bool AcceptValue { get; set; }
    }

    public delegate void CloseUpEventHandler(object sender, CloseUpEventArgs e);

    public class QueryResultValueEventArgs : EventArgs
    {
        public object Value { get; set; }
    }

    public delegate void QueryResultValueEventHandler(object sender, QueryResultValueEventArgs e);

    /// <summary>Items of a ComboBoxEdit drop-down.</summary>
    public class ComboBoxItemCollection : IEnumerable
    {
        private readonly List<object> _items = new List<object>();

        internal event EventHandler Changed;

        public int Count { get { return _items.Count; } }

        public void AddRange(object[] items)
        {
            _items.AddRange(items);
            OnChanged();
        }

        public void Clear()
        {
            _items.Clear();
            OnChanged();
        }

        internal void CopyFrom(ComboBoxItemCollection source)
        {
            _items.AddRange(source._items);
        }

        private void OnChanged()
        {
            if (Changed != null) Changed(this, EventArgs.Empty);
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }

    /// <summary>An item of an image combo box: text, value and index of its image.</summary>
    public class ImageComboBoxItem
    {
        public ImageComboBoxItem(string description, object value, int imageIndex)
        {
            Description = description;
            Value = value;
            ImageIndex = imageIndex;
        }

        public string Description { get; set; }
        public object Value { get; set; }
        public int ImageIndex { get; set; }
    }

    public class ImageComboBoxItemCollection : IEnumerable
    {
        private readonly List<ImageComboBoxItem> _items = new List<ImageComboBoxItem>();

        public void AddRange(ImageComboBoxItem[] items)
        {
            _items.AddRange(items);
        }

        internal void CopyFrom(ImageComboBoxItemCollection source)
        {
            _items.AddRange(source._items);
        }

        internal ImageComboBoxItem FindByValue(object value)
        {
            foreach (var i in _items)
                if (Equals(i.Value, value) || (i.Value != null && value != null && i.Value.ToString() == value.ToString()))
                    return i;
            return null;
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }

    /// <summary>A column of a lookup editor's drop-down list.</summary>
    public class LookUpColumnInfo
    {
        public LookUpColumnInfo(string fieldName, string caption) : this(fieldName, 0, caption)
        {
        }

        public LookUpColumnInfo(string fieldName, int width, string caption)
        {
            FieldName = fieldName;
            Width = width;
            Caption = caption;
        }

        public string FieldName { get; set; }
        public int Width { get; set; }
        public string Caption { get; set; }
    }

    public class LookUpColumnInfoCollection : IEnumerable
    {
        private readonly List<LookUpColumnInfo> _items = new List<LookUpColumnInfo>();

        public int Count { get { return _items.Count; } }

        public LookUpColumnInfo this[int index] { get { return _items[index]; } }

        public void AddRange(LookUpColumnInfo[] columns)
        {
            _items.AddRange(columns);
        }

        internal void CopyFrom(LookUpColumnInfoCollection source)
        {
            _items.AddRange(source._items);
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }

    public enum StringId
    {
        XtraMessageBoxCancelButtonText,
        XtraMessageBoxYesButtonText,
        XtraMessageBoxNoButtonText,
    }

    /// <summary>Supplies the editors' UI strings; subclass and assign Active to translate them.</summary>
    public class Localizer
    {
        private static Localizer _active;

        public static Localizer Active
        {
            get { return _active ?? (_active = new Localizer()); }
            set { _active = value; }
        }

        public virtual string GetLocalizedString(StringId id)
        {
            switch (id)
            {
                case StringId.XtraMessageBoxCancelButtonText: return "Cancel";
                case StringId.XtraMessageBoxYesButtonText: return "&Yes";
                case StringId.XtraMessageBoxNoButtonText: return "&No";
                default: return "";
            }
        }
    }
}
