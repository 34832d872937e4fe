/*
 * Lists each rule in a read-only, single-select grid with five columns bound by property name, and
 * the presenter fills it by setting DataSource. The presenter reads the chosen row's bound object
 * through CurrentRule. The edit button and a double-click on a data row both raise
 * EditCurrentRule, and the update button raises UpdateData. The close button is both the accept
 * and the cancel button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Converter2010.Presenter.Interfaces;

namespace Converter2010
{
    /// <summary>
    /// Проверка данных: each rule of the scheme with the data it reads from its source and what
    /// the check found; a rule's range can be changed from here (DataValidationPresenter).
    /// </summary>
    public class DataValidationView : FormViewBase, IDataValidationView
    {
        public DataValidationView()
        {
            InitializeComponent();
        }

        public object DataSource
        {
            set { grid.DataSource = value; }
        }

        public object CurrentRule
        {
            // Returns the bound object of the current row, or null when no row is current, as in
            // an empty grid.
            get { return grid.CurrentRow != null ? grid.CurrentRow.DataBoundItem : null; }
        }

        public event EventHandler EditCurrentRule;
        public event EventHandler UpdateData;

        private void bttnEdit_Click(object sender, EventArgs e)
        {
            if (EditCurrentRule != null)
                EditCurrentRule(this, EventArgs.Empty);
        }

        private void bttnUpdate_Click(object sender, EventArgs e)
        {
            if (UpdateData != null)
                UpdateData(this, EventArgs.Empty);
        }

        private void grid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header cells report RowIndex -1, so only data rows reach the edit path, which is the
            // same one the edit button uses.
            if (e.RowIndex >= 0)
                bttnEdit_Click(sender, e);
        }

        private void grid_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            // A rule whose check found something is shown salmon.
            DataGridViewRow row = grid.Rows[e.RowIndex];
            // A Result that is null, empty or not a string gives null through "as" and keeps the
            // grid's default colour. The colour is set again on every paint, so a row whose result
            // clears after an update goes back to normal.
            row.DefaultCellStyle.BackColor = string.IsNullOrEmpty(row.Cells[colResult.Index].Value as string)
                ? grid.DefaultCellStyle.BackColor : Color.LightSalmon;
        }

        private DataGridView grid;
        private DataGridViewTextBoxColumn colName;
        private DataGridViewTextBoxColumn colSource;
        private DataGridViewTextBoxColumn colBoundTo;
        private DataGridViewTextBoxColumn colValues;
        private DataGridViewTextBoxColumn colResult;
        private FlowLayoutPanel buttons;
        private Button bttnClose;
        private Button bttnEdit;
        private Button bttnUpdate;

        private static DataGridViewTextBoxColumn Column(string field, string caption, int width)
        {
            // Since AutoGenerateColumns is off, DataPropertyName must match a property of the
            // bound item; the name becomes "col" plus the field, e.g. "colResult".
            return new DataGridViewTextBoxColumn { DataPropertyName = field, HeaderText = caption, Name = "col" + field, Width = width };
        }

        private void InitializeComponent()
        {
            this.colName = Column("Name", "Правило", 180);
            this.colSource = Column("Source", "Источник", 220);
            this.colBoundTo = Column("BoundTo", "Привязано", 180);
            this.colValues = Column("Values", "Данные", 220);
            this.colResult = Column("Result", "Проверка", 200);
            this.grid = new DataGridView();
            this.buttons = new FlowLayoutPanel();
            this.bttnClose = new Button();
            this.bttnEdit = new Button();
            this.bttnUpdate = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AutoGenerateColumns = false;
            this.grid.Columns.AddRange(new DataGridViewColumn[] { this.colName, this.colSource, this.colBoundTo, this.colValues, this.colResult });
            this.grid.Dock = DockStyle.Fill;
            this.grid.MultiSelect = false;
            this.grid.Name = "grid";
            this.grid.ReadOnly = true;
            this.grid.RowHeadersVisible = false;
            this.grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.grid.CellDoubleClick += new DataGridViewCellEventHandler(this.grid_CellDoubleClick);
            this.grid.RowPrePaint += new DataGridViewRowPrePaintEventHandler(this.grid_RowPrePaint);
            // 
            // buttons
            // 
            this.buttons.Controls.AddRange(new Control[] { this.bttnClose, this.bttnEdit, this.bttnUpdate });
            this.buttons.Dock = DockStyle.Bottom;
            this.buttons.FlowDirection = FlowDirection.RightToLeft;
            this.buttons.Height = 32;
            this.buttons.Name = "buttons";
            this.bttnClose.DialogResult = DialogResult.OK;
            this.bttnClose.Name = "bttnClose";
            this.bttnClose.Size = new Size(90, 23);
            this.bttnClose.Text = "Закрыть";
            this.bttnEdit.Name = "bttnEdit";
            this.bttnEdit.Size = new Size(130, 23);
            this.bttnEdit.Text = "Диапазон правила...";
            this.bttnEdit.Click += new EventHandler(this.bttnEdit_Click);
            this.bttnUpdate.Name = "bttnUpdate";
            this.bttnUpdate.Size = new Size(90, 23);
            this.bttnUpdate.Text = "Обновить";
            this.bttnUpdate.Click += new EventHandler(this.bttnUpdate_Click);
            // 
            // DataValidationView
            // 
            this.AcceptButton = this.bttnClose;
            this.CancelButton = this.bttnClose;
            this.ClientSize = new Size(1020, 480);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.buttons);
            this.Name = "DataValidationView";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Проверка данных";
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
