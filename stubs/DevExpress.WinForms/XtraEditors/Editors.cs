// Stand-in for the DevExpress WinForms controls (v14.1), which cannot be had here; built on Mono's own Windows Forms.
// DevExpress.XtraEditors: forms, buttons, labels, panels and editors, each a thin layer over the nearest
// Windows Forms control.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form
    {
    }

    public class XtraUserControl : UserControl
    {
    }

    public static class XtraMessageBox
    {
        public static DialogResult Show(string text, string caption)
        {
            return MessageBox.Show(text, caption);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            return MessageBox.Show(text, caption, buttons);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // Mono's MessageBox takes only its own windows as owner (a caller's window handle is not).
            if (owner != null && Control.FromHandle(owner.Handle) == null)
                owner = null;
            return MessageBox.Show(owner, text, caption, buttons, icon);
        }
    }

    public class SimpleButton : Button
    {
        private readonly AppearanceObject _appearance = new AppearanceObject();
        private ToolTip _toolTip;
        private BorderStyles _buttonStyle;

        public SimpleButton()
        {
            _appearance.Changed += delegate { if (_appearance.HasFont) Font = _appearance.Font; };
        }

        public AppearanceObject Appearance { get { return _appearance; } }

        /// <summary>Flat styles give a flat Windows Forms button.</summary>
        public BorderStyles ButtonStyle
        {
            get { return _buttonStyle; }
            set
            {
                _buttonStyle = value;
                FlatStyle = value == BorderStyles.HotFlat ? FlatStyle.Flat : FlatStyle.Standard;
            }
        }

        public string ToolTip
        {
            get { return _toolTip == null ? null : _toolTip.GetToolTip(this); }
            set
            {
                if (_toolTip == null) _toolTip = new ToolTip();
                _toolTip.SetToolTip(this, value);
            }
        }

        /// <summary>Accepted for compatibility; the button keeps its own look.</summary>
        public object StyleController { get; set; }

        /// <summary>
        /// Mono's button leaves out a caption that is taller than its face less a 4-pixel margin;
        /// such a caption is drawn over the whole face, as a DevExpress button does.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (ClientSize.Height - 8 < TextRenderer.MeasureText(Text, Font).Height)
                TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, Enabled ? ForeColor : SystemColors.GrayText,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _toolTip != null) _toolTip.Dispose();
            base.Dispose(disposing);
        }
    }

    public class LabelControl : Label
    {
        public LabelControl()
        {
            AutoSize = true;
        }
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        public PanelControl()
        {
            BorderStyle = BorderStyle.FixedSingle;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    /// <summary>Holds the controls shown in a PopupContainerEdit's drop-down.</summary>
    public class PopupContainerControl : PanelControl
    {
    }

    public class ListBoxControl : ListBox
    {
        public int ItemCount { get { return Items.Count; } }
    }

    /// <summary>A text box whose Properties give read-only state and a regular-expression mask.</summary>
    public class TextEdit : TextBox
    {
        private readonly RepositoryItemTextEdit _properties;
        private string _lastValid = "";

        public TextEdit()
        {
            _properties = CreateProperties();
            _properties.Changed += delegate { OnPropertiesChanged(); };
        }

        public RepositoryItemTextEdit Properties { get { return _properties; } }

        internal virtual RepositoryItemTextEdit CreateProperties()
        {
            return new RepositoryItemTextEdit();
        }

        internal virtual void OnPropertiesChanged()
        {
            ReadOnly = _properties.ReadOnly;
        }

        /// <summary>Text that does not fit the mask is put back to the last text that did.</summary>
        protected override void OnValidating(CancelEventArgs e)
        {
            // The mask is checked only here and in OnTextChanged, so any text can be typed and is
            // put back only when the control validates; a DevExpress TextEdit with a mask checks
            // each keystroke as it is typed.
            if (!_properties.Mask.Accepts(Text)) Text = _lastValid;
            base.OnValidating(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (_properties.Mask.Accepts(Text)) _lastValid = Text;
            base.OnTextChanged(e);
        }
    }

    /// <summary>A text edit with the Properties' buttons docked inside its right edge.</summary>
    public class ButtonEdit : TextEdit
    {
        private readonly Panel _buttonPanel = new Panel { Dock = DockStyle.Right, Width = 0, Cursor = Cursors.Default };

        public ButtonEdit()
        {
            Controls.Add(_buttonPanel);
            RebuildButtons();
        }

        public new RepositoryItemButtonEdit Properties { get { return (RepositoryItemButtonEdit)base.Properties; } }

        public event ButtonPressedEventHandler ButtonClick;

        internal override RepositoryItemTextEdit CreateProperties()
        {
            return new RepositoryItemButtonEdit();
        }

        internal override void OnPropertiesChanged()
        {
            base.OnPropertiesChanged();
            RebuildButtons();
        }

        private void RebuildButtons()
        {
            if (_buttonPanel == null) return;
            _buttonPanel.Controls.Clear();
            int w = 0;
            foreach (var b in Properties.Buttons.VisibleButtons())
            {
                var bc = new EditorButtonControl(b) { Dock = DockStyle.Right, Width = 17 };
                bc.Click += delegate { PerformButtonClick(bc.Button); };
                _buttonPanel.Controls.Add(bc);
                w += bc.Width;
            }
            _buttonPanel.Width = w;
        }

        internal virtual void PerformButtonClick(EditorButton button)
        {
            if (Properties.ReadOnly) return;
            if (ButtonClick != null) ButtonClick(this, new ButtonPressedEventArgs(button));
            Properties.RaiseButtonClick(this, button);
        }
    }

    /// <summary>Paints one EditorButton and reports clicks.</summary>
    internal class EditorButtonControl : Control
    {
        private bool _pressed;

        public EditorButtonControl(EditorButton button)
        {
            Button = button;
            SetStyle(ControlStyles.Selectable, false);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
        }

        public EditorButton Button { get; private set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            EditorButton.Draw(e.Graphics, ClientRectangle, Button, _pressed ? ButtonState.Pushed : ButtonState.Normal);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            _pressed = true;
            Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            _pressed = false;
            Invalidate();
            base.OnMouseUp(e);
        }
    }

    /// <summary>A combo box filled from Properties.Items; DisableTextEditor makes it a drop-down list.</summary>
    public class ComboBoxEdit : ComboBox
    {
        private readonly RepositoryItemComboBox _properties = new RepositoryItemComboBox();
        private string _lastText;

        public ComboBoxEdit()
        {
            _properties.Items.Changed += delegate { FillItems(); };
            _properties.Changed += delegate
            {
                DropDownStyle = _properties.TextEditStyle == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
                // Read-only is shown here by disabling the whole combo box, which greys it out and
                // stops it taking focus; a read-only DevExpress ComboBoxEdit stays enabled and
                // only blocks changes to its value.
                Enabled = !_properties.ReadOnly;
            };
        }

        public RepositoryItemComboBox Properties { get { return _properties; } }

        private void FillItems()
        {
            BeginUpdate();
            Items.Clear();
            foreach (var i in _properties.Items) Items.Add(i);
            EndUpdate();
            RaiseIfChanged();
        }

        private void RaiseIfChanged()
        {
            if (Text == _lastText) return;
            _lastText = Text;
            _properties.RaiseEditValueChanged(this);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            RaiseIfChanged();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            RaiseIfChanged();
        }
    }

    /// <summary>
    /// A drop-down list over Properties.DataSource. Rows show DisplayMember; EditValue is the
    /// selected row's ValueMember; ItemIndex is the row's index in the data source.
    /// </summary>
    public class LookUpEdit : ComboBox
    {
        private readonly RepositoryItemLookUpEdit _properties = new RepositoryItemLookUpEdit();
        private IBindingList _boundList;
        private object _editValue;
        private bool _filling;

        public LookUpEdit()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            _properties.Changed += delegate { FillItems(); };
        }

        public RepositoryItemLookUpEdit Properties { get { return _properties; } }

        public event EventHandler EditValueChanged;

        public int ItemIndex { get { return SelectedIndex; } }

        public object EditValue
        {
            get { return _editValue; }
            set
            {
                _editValue = value;
                SelectValue();
                RaiseEditValueChanged();
            }
        }

        private void FillItems()
        {
            var list = _properties.DataSource == null ? null : ListBindingHelper.GetList(_properties.DataSource) as IBindingList;
            if (!ReferenceEquals(list, _boundList))
            {
                if (_boundList != null) _boundList.ListChanged -= OnListChanged;
                _boundList = list;
                if (_boundList != null) _boundList.ListChanged += OnListChanged;
            }
            _filling = true;
            try
            {
                BeginUpdate();
                Items.Clear();
                var rows = _properties.GetRows();
                if (rows != null)
                    foreach (var row in rows) Items.Add(new Row(_properties, row));
                EndUpdate();
                SelectValue();
            }
            finally
            {
                _filling = false;
            }
        }

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType != ListChangedType.ItemChanged || e.NewIndex >= Items.Count) FillItems();
            else Invalidate();
        }

        private void SelectValue()
        {
            int index = -1;
            for (int i = 0; i < Items.Count; i++)
            {
                if (Equals(((Row)Items[i]).Value, _editValue))
                {
                    index = i;
                    break;
                }
            }
            bool old = _filling;
            _filling = true;
            SelectedIndex = index;
            _filling = old;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (_filling) return;
            var row = SelectedItem as Row;
            _editValue = row == null ? null : row.Value;
            RaiseEditValueChanged();
        }

        private void RaiseEditValueChanged()
        {
            if (EditValueChanged != null) EditValueChanged(this, EventArgs.Empty);
            _properties.RaiseEditValueChanged(this);
        }

        private class Row
        {
            private readonly RepositoryItemLookUpEdit _owner;
            private readonly object _row;

            public Row(RepositoryItemLookUpEdit owner, object row)
            {
                _owner = owner;
                _row = row;
            }

            public object Value { get { return _owner.GetRowValue(_row); } }

            public override string ToString()
            {
                return _owner.GetRowText(_row);
            }
        }
    }

    /// <summary>
    /// A button edit whose drop-down shows Properties.PopupControl. ClosePopup accepts (raising
    /// QueryResultValue to get the new EditValue, then CloseUp); CancelPopup or losing focus closes
    /// without accepting.
    /// </summary>
    public class PopupContainerEdit : ButtonEdit
    {
        private object _editValue;
        private Form _popup;
        private bool _settingText;

        public new RepositoryItemPopupContainerEdit Properties { get { return (RepositoryItemPopupContainerEdit)base.Properties; } }

        public event QueryResultValueEventHandler QueryResultValue;

        public event CloseUpEventHandler CloseUp;

        public object EditValue
        {
            get { return _editValue; }
            set
            {
                _editValue = value;
                _settingText = true;
                Text = value == null ? "" : value.ToString();
                _settingText = false;
                Properties.RaiseEditValueChanged(this);
            }
        }

        internal override RepositoryItemTextEdit CreateProperties()
        {
            return new RepositoryItemPopupContainerEdit();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (_settingText) return;
            _editValue = Text;
            Properties.RaiseEditValueChanged(this);
        }

        internal override void PerformButtonClick(EditorButton button)
        {
            base.PerformButtonClick(button);
            if (button.Kind == ButtonPredefines.Combo)
            {
                if (_popup != null) CancelPopup();
                else ShowPopup();
            }
        }

        public void ShowPopup()
        {
            var content = Properties.PopupControl;
            if (content == null || _popup != null || Properties.ReadOnly) return;
            Size size = Properties.PopupFormSize;
            if (size.IsEmpty) size = content.Size;
            size = new Size(Math.Max(size.Width, Properties.PopupFormMinSize.Width), Math.Max(size.Height, Properties.PopupFormMinSize.Height));
            _popup = new Form
            {
                FormBorderStyle = Properties.PopupSizeable ? FormBorderStyle.SizableToolWindow : FormBorderStyle.None,
                ShowInTaskbar = false,
                StartPosition = FormStartPosition.Manual,
                Location = PointToScreen(new Point(0, Height)),
                Size = size,
                KeyPreview = true,
            };
            content.Dock = DockStyle.Fill;
            content.Visible = true;
            _popup.Controls.Add(content);
            _popup.Deactivate += delegate { if (_popup != null) Close(false); };
            _popup.KeyDown += (s, e) => { if (e.KeyCode == Keys.Escape) CancelPopup(); };
            _popup.Show(FindForm());
        }

        public void ClosePopup()
        {
            Close(true);
        }

        public void CancelPopup()
        {
            Close(false);
        }

        private void Close(bool accept)
        {
            var popup = _popup;
            if (popup == null) return;
            _popup = null;
            if (accept)
            {
                var q = new QueryResultValueEventArgs { Value = EditValue };
                if (QueryResultValue != null) QueryResultValue(this, q);
                EditValue = q.Value;
            }
            if (CloseUp != null) CloseUp(this, new CloseUpEventArgs(accept));
            popup.Controls.Clear();
            popup.Close();
            popup.Dispose();
            Focus();
        }
    }
}
