/*
 * Lets the user pick a script function by category, fill in its input parameters in a grid, and
 * either build a new rule over a built-in script data source or replace the script of an existing
 * script rule. The caller sets WorkMode, then EditedRule, ParentRule and AllRules, before showing
 * the form, and the Load handler then fills the category and function binding sources. Choosing a
 * category reloads the function list. Choosing a function creates a fresh Script, carries over
 * compatible parameter values from the previous one and rebuilds the grid rows. The grid runs in
 * virtual mode, so cell text is read from and written to the current script's parameters through
 * the value events; OK stores the script into the rule source, and Cancel in edit mode restores
 * the copy taken at load.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using Converter2010.Core;
using Converter2010.Presenter;
using Converter2010.Presenter.Interfaces;

namespace Converter2010
{
	/// <summary>
    /// Представление выбора скрипта для построения вычисляемого поля.
	/// </summary>
    /// 
    [PresenterType(typeof(ScriptSelectionDlgPresenter))]
    public class ScriptSelectionDlg	: FormViewBase, IScriptSelectionDlg
	{
        /// <summary>
        /// Параметры работы диалога
        /// </summary>
        public DialogMode WorkMode { get; set; }

        /// <summary>
        /// Script currently shown in the grid; replaced on every function change, and null in Add
        /// mode until a function becomes current.
        /// </summary>
        private Script _script;
        /// <summary>
        /// Copy of the rule's script taken on load in Edit mode; it stays null in Add mode, which
        /// is how Cancel decides whether to restore anything.
        /// </summary>
        private Script _saveScript;

        private ScriptCategoryList _scriptCategoryList;

        /// <summary>
        /// Редактируемое правило.
        /// </summary>
        private IRule _editedRule;
        /// <summary>
        /// Parent given to a new rule and to the target picker; both EditedRule and ParentRule
        /// write it, so whichever is set last wins.
        /// </summary>
        private IRule _editedRuleParent;
        /// <summary>
        /// Used to turn Guid parameter values into field names for display, and passed on to the
        /// target picker.
        /// </summary>
        private RuleList _allRules;

        /// <summary>
        /// Конструктор.
        /// </summary>
        public ScriptSelectionDlg()
		{
			InitializeComponent();

            // The mode check in the EditedRule setter runs at assignment time, so WorkMode has to
            // be set before EditedRule.
            WorkMode = DialogMode.Add;

            // Created here because UpdateGrid clears it on every rebuild.
            _dgvr = new List<DataGridViewRow>();

            // текст по умолчанию
            this.ruleName.Text = "Вычисляемое поле";
		}

        /// <summary>
        /// Установка свойства текущего правила.
        /// </summary>
        public IRule EditedRule
        {
            get
            {
                return _editedRule;
            }
            set
            {
                // Only Edit mode validates; in Add mode any value reaches the assignments below.
                if (WorkMode == DialogMode.Edit)
                {
                    if (value == null || value.SourceModuleType != SrcDocumentType.Script)
                    {
                        throw new ConverterException("В режиме редактирования свойство CurrentRule может принимать только ScriptRule");
                    }
                }

                // Устанавливаем _editedRuleParent вместе с установкой _editedRule
                _editedRule = value;
                // Setting EditedRule resets the parent to the rule's own parent, so ParentRule
                // must be assigned after this property to use a different one.
                _editedRuleParent = _editedRule.Parent;
            }
        }

        /// <summary>
        /// Установка родительского правила.
        /// </summary>
        public IRule ParentRule
        {
            set
            {
                _editedRuleParent = value;
            }
        }

        /// <summary>
        /// Установка списка всех правил.
        /// </summary>
        public RuleList AllRules
        {
            set
            {
                _allRules = value;
            }
        }

        /// <summary>
        /// Assigned a new rule only by OK in Add mode; in Edit mode it is null after OK because the
        /// edited rule is changed in place.
        /// </summary>
        private IRule _result;

        /// <summary>
        /// Результат работы диалога.
        /// </summary>
        public IRule Result
        {
            get { return _result; }
        }

        #region Обработчики событий

        /// <summary>
        /// Нажатие кнопки OK.
        /// </summary>
        private void bttnOK_Click(object sender, EventArgs e)
        {
            IRuleDataSource sourceScript = null;
            IRule editedRule = null;

            if (WorkMode == DialogMode.Add)
            {
                // новый скриптРул
                ISrcDocument userScriptDoc = SrcDocumentManager.
                    CreateDocument(SrcDocumentType.Script, "Built-in");

                // The new data source is named after the chosen script.
                sourceScript = userScriptDoc.CreateRuleDataSource(_script.Name);
                _result = new Rule(_editedRuleParent, sourceScript, false);
                editedRule = _result;
            }
            else
            {
                _result = null;
                // Edit mode reuses the rule's existing source, so the changes below go straight
                // into the edited rule.
                sourceScript = _editedRule.Source;
                editedRule = _editedRule;
            }

            // An empty name box falls back to the script name: with no text and a script named
            // "Sum", the rule is named "Sum".
            editedRule.Name = string.IsNullOrEmpty(ruleName.Text) ? _script.Name : ruleName.Text;
            ScriptRuleDataSource scriptSource = sourceScript as ScriptRuleDataSource;
            // The script built and filled in the grid becomes the source's script in both modes.
            scriptSource.Script = _script;

            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Нажатие кнопки отмена.
        /// </summary>
        private void bttnCancel_Click(object sender, EventArgs e)
        {
            // восстановим параметры скрипта
            if (_saveScript != null)
            {
                // Reached only in Edit mode, the one mode that sets _saveScript, so _editedRule is
                // set here.
                ScriptRuleDataSource scriptRule = _editedRule.Source as ScriptRuleDataSource;
                scriptRule.Script = _saveScript;
            }

            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Загрузка диалога.
        /// </summary>
        private void ScrSelectionDlg_Load(object sender, EventArgs e)
        {
            if (WorkMode == DialogMode.Edit)
            {
                Text = "Редактирование вычисляемого поля";

                // отображать название в "шаблоне" (_editedRule - скриптРул)
                ruleName.Text = _editedRule.Name;

                ScriptRuleDataSource sourceScript = _editedRule.Source as ScriptRuleDataSource;

                _script = sourceScript.Script;
                // The copy is taken before any change so Cancel can put the rule's script back.
                _saveScript = new Script(_script);

                // Из редактируемого правила извлекается текущий скрипт
                String curScriptName = _script.Name;

                // Получаем список категорий скриптов и отображаем их в выпадающем списке

                // Получить список всех категорий скриптов
                _scriptCategoryList = ScriptManager.GetScriptCategoryList();
                // Позиция категории текущего скрипта
                int currCategoryIdx = _scriptCategoryList.IndexOf(_script.Category);

                // The category source gets its data before the change handlers are attached, so
                // positioning it here does not trigger a reload.
                ScriptCategorySource.DataSource = _scriptCategoryList;
                ScriptCategorySource.Position = currCategoryIdx;

                // Отображение списка доступных функций
                ScriptFuncList funcList = ScriptManager.GetScriptFuncList((string)ScriptCategorySource.Current);
                ScriptFuncSource.DataSource = funcList;

                // Handlers are attached only after both lists are filled and positioned.
                ScriptFuncSource.CurrentChanged += ScriptFuncSource_CurrentChanged;
                ScriptCategorySource.CurrentChanged += ScriptCategorySource_CurrentChanged;
                // Поиск позиции текущей функции в списке
                int index = 0;
                // Keys are script names and values are the display text shown by cbScript; the
                // position is the index of the matching key in enumeration order.
                foreach (string s in funcList.Keys)
                {
                    if (s == curScriptName)
                    {
                        ScriptFuncSource.Position = index;
                        // The explicit call builds the parameters and the grid even if the
                        // position did not change, for example when the match is at index 0.
                        // Because _script still holds the rule's script, its values are carried
                        // into the fresh one; if no key matches, the grid stays empty.
                        ScriptFuncSource_CurrentChanged(this, null);
                        break;
                    }
                    ++index;
                }
            }
            else
            {
                // Загружаем список скриптов

                ScriptFuncSource.CurrentChanged += ScriptFuncSource_CurrentChanged;
                // In Add mode the handlers are attached before binding the categories, so they are
                // in place when the binding moves the current item.
                ScriptCategorySource.CurrentChanged += ScriptCategorySource_CurrentChanged;

                // Null means the first function chosen gets no carried-over values and may instead
                // take the edited rule's Guid as its first parameter.
                _script = null;

                // Получить список всех категорий скриптов
                _scriptCategoryList = ScriptManager.GetScriptCategoryList();
                ScriptCategorySource.DataSource = _scriptCategoryList;
            }
		}

        /// <summary>
        /// Изменение текущей категории
        /// </summary>
        void ScriptCategorySource_CurrentChanged(object sender, EventArgs e)
        {
            // перечитать список функций выбранной категории
            ScriptFuncSource.DataSource = null;
            // _script is not reset here, so values carry over into whichever function becomes
            // current in the new list.
            ScriptFuncSource.DataSource = ScriptManager.GetScriptFuncList((String)ScriptCategorySource.Current);
        }

        /// <summary>
        /// Изменение текущей функции
        /// </summary>
        void ScriptFuncSource_CurrentChanged(object sender, EventArgs e)
        {
            // Cleared first so the parameter source stays empty when no function is current.
            ScriptParamSource.DataSource = null;

            if (ScriptFuncSource.Current != null)
            {
                // Извлекается наименование функции из источника
                KeyValuePair<String, String> scriptFuncInfo =
                    (KeyValuePair<String, String>)ScriptFuncSource.Current;
                // A fresh script with the default parameters of the selected script name.
                Script script = ScriptManager.CreateScript(scriptFuncInfo.Key);

                if (_script != null)
                {
                    // цикл по размеру меньшего из массивов параметров
                    // параметры могут могут отличаться: например, в одной версии их больше
                    for (int i = 0; i < script.InputParams.Count && i < _script.InputParams.Count; i++)
                    {
                        //Для параметров скрипта, имеющих значения из списка,
                        //значения текущего скрипта не переносятся
                        if (script.InputParams[i].PossibleValues.Count == 0)
                        {
                            // Free parameters take the old value as it is, of whatever type.
                            script.InputParams[i].Value = _script.InputParams[i].Value;
                        }
                        else if (_script.InputParams[i].Value != null)
                        {
                            // A listed parameter takes the old value only if it equals one of the
                            // new possible values: with possible values "A" and "B", an old "A" is
                            // kept, while an old "C" leaves the new default.
                            foreach(object p in script.InputParams[i].PossibleValues)
                            {
                                if (p.Equals(_script.InputParams[i].Value))
                                {
                                    script.InputParams[i].Value = _script.InputParams[i].Value;
                                    break;
                                }
                            }
                        }
                    }
                }
                else if (WorkMode == DialogMode.Add && script.InputParams[0].PossibleValues.Count == 0 && _editedRule != null)
                {
                    // для MapValue - в таблицах согласований
                    script.InputParams[0].Value = _editedRule.Guid;
                }

                // The new script becomes current, so the next function change carries values over
                // from this one.
                _script = script;

                ScriptParamSource.DataSource = _script.InputParams;
            }

            // Runs with or without a current function; with none, the grid ends up empty.
            UpdateGrid();
        }

        /// <summary>
        /// Rebuilds one grid row per input parameter with three cells: a read-only description,
        /// then either an editable combo of the possible values with an empty read-only cell, or a
        /// read-only value text with a "..." button cell that opens the target picker. Cell
        /// contents are not set here; in virtual mode they come from CellValueNeeded.
        /// </summary>
        private void UpdateGrid()
        {
            scrParamDGV.Rows.Clear();
            _dgvr.Clear();
            // With no function chosen yet (the list is being filled) there are no parameters.
            if (_script == null)
                return;
            int curDGVRIndex;
            foreach(var par in _script.InputParams)
            {  
                _dgvr.Add( new DataGridViewRow());
                // The count after adding equals the new row's index plus one, hence every index
                // below is curDGVRIndex-1.
                curDGVRIndex = _dgvr.Count;
                _dgvr[curDGVRIndex-1].Cells.Add( new DataGridViewTextBoxCell());
                _dgvr[curDGVRIndex-1].Cells[0].ReadOnly = true;
                //for columns with enumable params
                if (par.PossibleValues.Count > 0)
                {
                    _dgvr[curDGVRIndex-1].Cells.Add(new DataGridViewComboBoxCell());
                    foreach(object pv in par.PossibleValues)
                    {
                        ((DataGridViewComboBoxCell)_dgvr[curDGVRIndex - 1].Cells[1]).Items.Add(pv.ToString());
                    }
                    _dgvr[curDGVRIndex-1].Cells[1].ReadOnly = false;

                    _dgvr[curDGVRIndex - 1].Cells.Add(new DataGridViewTextBoxCell());
                    _dgvr[curDGVRIndex - 1].Cells[2].ReadOnly = true;
                    
                }
                else
                {  
                    _dgvr[curDGVRIndex - 1].Cells.Add(new DataGridViewTextBoxCell());
                    _dgvr[curDGVRIndex - 1].Cells[1].ReadOnly = true;
                    _dgvr[curDGVRIndex - 1].Cells.Add(new DataGridViewButtonCell());
                    _dgvr[curDGVRIndex - 1].Cells[2].ReadOnly = true;
                }
                // Rows are added in parameter order, so grid row i matches InputParams[i] in the
                // value events.
                scrParamDGV.Rows.Add(_dgvr[curDGVRIndex-1]);
            }
        }
        /// <summary>
        /// Обработчик событий нажатий на кнопки в форме
        /// </summary>
        private void scrParamDGV_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks have row index -1.
            if (e.RowIndex < 0)
            {
                return;
            }
            // Only clicks in the select column open the target picker.
            if (e.ColumnIndex != scrParamDGV.Columns[clParamValueSelect.Name].Index)
            {
                return;
            }

            ScrTargetDlg scrTargetDlg = new ScrTargetDlg();
            scrTargetDlg.CurrentRule = _editedRule;
            scrTargetDlg.ParentRule = _editedRuleParent;
            scrTargetDlg.CurrentRuleList = _allRules;
            // The picker receives the current value so it can start from it.
            scrTargetDlg.CurrentParamValue = _script.InputParams[e.RowIndex].Value;
            scrTargetDlg.ScriptType = _script.Type;
            scrTargetDlg.WorkMode = this.WorkMode;
            if (scrTargetDlg.ShowDialog() == DialogResult.OK)
            {
                // The exact-type check stores a picked Rule as its Guid, which CellValueNeeded
                // later shows as the field name; any other result is stored as text.
                if (scrTargetDlg.Result.GetType() == typeof(Rule))
                {
                    Rule currRule = (Rule)scrTargetDlg.Result;
                    _script.InputParams[e.RowIndex].Value = currRule.Guid;
                }
                else
                {
                    string s = scrTargetDlg.Result.ToString();
                    // Tab characters become the two characters backslash and t, so "a<TAB>b" is
                    // stored as "a\tb".
                    s = s.Replace("\t", "\\t");
                    _script.InputParams[e.RowIndex].Value = s;
                }
                // Refresh repaints the grid, and virtual mode then asks CellValueNeeded for the
                // new text.
                scrParamDGV.Refresh();
            }
        }

        /// <summary>
        /// Вовращает узел дерева правил по его Guid
        /// </summary>
        /// <param name="guid">Идентификатор искомого правила</param>
        /// <param name="allRules">Список всех правил</param>
        /// <returns>Правило с заданным Guid</returns>
        private Rule GetRuleByGuid(Guid guid, RuleList allRules)
        {
            // Returns null when no rule matches; a match that is not a Rule would fail the cast.
            return (Rule)GetNestedRules(allRules)
                .FirstOrDefault(r => r.Guid == guid);
        }

        /// <summary>
        /// Использует паттерн Composite для построения иерархии сущностей правил
        /// </summary>
        /// <param name="rules">Структура правил</param>
        /// <returns>Правила, вложенные друг в друга</returns>
        private IEnumerable<IRule> GetNestedRules(IEnumerable<IRule> rules)
        {
            // Table rules are replaced by their flattened children, so only non-table rules are
            // returned: a table T holding A and a table U that holds B, plus a rule C, yields A,
            // B, C.
            return rules.SelectMany(r => r.IsTable()
                    ? GetNestedRules(r.Childs)
                    : new IRule[] { r });
        }

        private void scrParamDGV_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // Guard for row indexes beyond the parameter list.
            if (e.RowIndex >= _script.InputParams.Count)
            {
                e.Value = "";
                return;
            }
            switch (e.ColumnIndex)
            {
                case 0:
                    e.Value = _script.InputParams[e.RowIndex].Description;
                    break;
                case 1:
                    if (_script.InputParams[e.RowIndex].Value == null)
                    {
                        e.Value = "";
                    }
                    else if (_script.InputParams[e.RowIndex].Value.GetType() == typeof(Guid))
                    {
                        // A Guid value refers to a rule; one that cannot be found among the rules
                        // shows as empty.
                        Rule r = GetRuleByGuid((Guid)_script.InputParams[e.RowIndex].Value, this._allRules);
                        if (r != null)
                            e.Value = "Поле " + r.FQName;
                        else
                            e.Value = "";
                    }
                    else
                    {
                        e.Value = _script.InputParams[e.RowIndex].Value.ToString();
                    }
                    break;
                case 2:
                    // Only rows that UpdateGrid gave a button cell show "..."; rows with a combo
                    // show nothing in this column.
                    if (scrParamDGV.Rows[e.RowIndex].Cells[2] is DataGridViewButtonCell)
                    {
                        e.Value = "...";
                    }
                    else
                    {
                        e.Value ="";
                    }                       
                    break;//костыль, чтобы не сделать всю кнопку прозрачной
            }
        }

        private void scrParamDGV_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            switch (e.ColumnIndex)
            {
                case 1:
                    // Only combo cells write back; text cells in column 1 are read-only.
                    if (scrParamDGV.Rows[e.RowIndex].Cells[1] is DataGridViewComboBoxCell)
                    {
                        // e.Value is the chosen item text, so the parameter value becomes a
                        // string.
                        _script.InputParams[e.RowIndex].Value = e.Value;
                    }
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Rows built by UpdateGrid, kept in parameter order and cleared together with the grid.
        /// </summary>
        private IList<DataGridViewRow> _dgvr;
        public enum DialogMode {  Edit, Add };

        #region Windows Form Designer generated code

        /// <summary>
        /// Container for designer components, disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button bttnCancel;
        private System.Windows.Forms.Button bttnOK;
        private System.Windows.Forms.ComboBox cbCategory;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbScript;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DataGridView scrParamDGV;
        private System.Windows.Forms.BindingSource ScriptCategorySource;
        private System.Windows.Forms.BindingSource ScriptFuncSource;
        private System.Windows.Forms.BindingSource ScriptParamSource;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox ruleName;
        private System.Windows.Forms.DataGridViewTextBoxColumn clParamDescr;
        private System.Windows.Forms.DataGridViewTextBoxColumn clParamValue;
        private System.Windows.Forms.DataGridViewButtonColumn clParamValueSelect;

        /// <summary>
        /// Освобождение ресурсов.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls. The parameter grid runs in virtual mode and is wired to the click
        /// and value events above; cbScript shows the Value of each function pair while the Key is
        /// the script name, and OK and Cancel act as the Accept and Cancel buttons, so Enter and
        /// Esc run the same click handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.ruleName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.scrParamDGV = new System.Windows.Forms.DataGridView();
            this.clParamDescr = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clParamValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clParamValueSelect = new System.Windows.Forms.DataGridViewButtonColumn();
            this.cbScript = new System.Windows.Forms.ComboBox();
            this.ScriptFuncSource = new System.Windows.Forms.BindingSource();
            this.label2 = new System.Windows.Forms.Label();
            this.cbCategory = new System.Windows.Forms.ComboBox();
            this.ScriptCategorySource = new System.Windows.Forms.BindingSource();
            this.label1 = new System.Windows.Forms.Label();
            this.ScriptParamSource = new System.Windows.Forms.BindingSource();
            this.panel2 = new System.Windows.Forms.Panel();
            this.bttnCancel = new System.Windows.Forms.Button();
            this.bttnOK = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.scrParamDGV)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ScriptFuncSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ScriptCategorySource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ScriptParamSource)).BeginInit();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.ruleName);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.scrParamDGV);
            this.panel1.Controls.Add(this.cbScript);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.cbCategory);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(497, 341);
            this.panel1.TabIndex = 0;
            // 
            // ruleName
            // 
            this.ruleName.Location = new System.Drawing.Point(12, 26);
            this.ruleName.Name = "ruleName";
            this.ruleName.Size = new System.Drawing.Size(473, 21);
            this.ruleName.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 10);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Имя поля";
            // 
            // scrParamDGV
            // 
            this.scrParamDGV.AllowUserToAddRows = false;
            this.scrParamDGV.AllowUserToDeleteRows = false;
            this.scrParamDGV.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.scrParamDGV.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.scrParamDGV.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clParamDescr,
            this.clParamValue,
            this.clParamValueSelect});
            this.scrParamDGV.Location = new System.Drawing.Point(12, 146);
            this.scrParamDGV.MultiSelect = false;
            this.scrParamDGV.Name = "scrParamDGV";
            this.scrParamDGV.Size = new System.Drawing.Size(473, 192);
            this.scrParamDGV.TabIndex = 4;
            this.scrParamDGV.VirtualMode = true;
            this.scrParamDGV.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.scrParamDGV_CellContentClick);
            this.scrParamDGV.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.scrParamDGV_CellValueNeeded);
            this.scrParamDGV.CellValuePushed += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.scrParamDGV_CellValuePushed);
            // 
            // clParamDescr
            // 
            this.clParamDescr.DataPropertyName = "Description";
            this.clParamDescr.HeaderText = "Параметр";
            this.clParamDescr.Name = "clParamDescr";
            this.clParamDescr.Width = 180;
            // 
            // clParamValue
            // 
            this.clParamValue.HeaderText = "Значение параметра";
            this.clParamValue.Name = "clParamValue";
            this.clParamValue.Width = 180;
            // 
            // clParamValueSelect
            // 
            this.clParamValueSelect.HeaderText = "";
            this.clParamValueSelect.Name = "clParamValueSelect";
            this.clParamValueSelect.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.clParamValueSelect.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.clParamValueSelect.Text = "...";
            this.clParamValueSelect.UseColumnTextForButtonValue = true;
            this.clParamValueSelect.Width = 70;
            // 
            // cbScript
            // 
            this.cbScript.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbScript.DataSource = this.ScriptFuncSource;
            this.cbScript.DisplayMember = "Value";
            this.cbScript.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbScript.FormattingEnabled = true;
            this.cbScript.Location = new System.Drawing.Point(12, 116);
            this.cbScript.Name = "cbScript";
            this.cbScript.Size = new System.Drawing.Size(473, 21);
            this.cbScript.TabIndex = 3;
            // 
            // ScriptFuncSource
            // 
            this.ScriptFuncSource.DataSource = typeof(Converter2010.Core.ScriptFuncList);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 100);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(55, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Функция:";
            // 
            // cbCategory
            // 
            this.cbCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbCategory.DataSource = this.ScriptCategorySource;
            this.cbCategory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCategory.FormattingEnabled = true;
            this.cbCategory.Location = new System.Drawing.Point(12, 72);
            this.cbCategory.Name = "cbCategory";
            this.cbCategory.Size = new System.Drawing.Size(473, 21);
            this.cbCategory.TabIndex = 1;
            // 
            // ScriptCategorySource
            // 
            this.ScriptCategorySource.DataSource = typeof(Converter2010.Core.ScriptCategoryList);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 56);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(112, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Категория функции:";
            // 
            // ScriptParamSource
            // 
            this.ScriptParamSource.DataSource = typeof(Converter2010.Core.ScriptParamList);
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.Controls.Add(this.bttnCancel);
            this.panel2.Controls.Add(this.bttnOK);
            this.panel2.Location = new System.Drawing.Point(0, 347);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(497, 30);
            this.panel2.TabIndex = 1;
            // 
            // bttnCancel
            // 
            this.bttnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bttnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bttnCancel.Location = new System.Drawing.Point(410, 7);
            this.bttnCancel.Name = "bttnCancel";
            this.bttnCancel.Size = new System.Drawing.Size(75, 23);
            this.bttnCancel.TabIndex = 1;
            this.bttnCancel.Text = "Отмена";
            this.bttnCancel.UseVisualStyleBackColor = true;
            this.bttnCancel.Click += new System.EventHandler(this.bttnCancel_Click);
            // 
            // bttnOK
            // 
            this.bttnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bttnOK.Location = new System.Drawing.Point(329, 7);
            this.bttnOK.Name = "bttnOK";
            this.bttnOK.Size = new System.Drawing.Size(75, 23);
            this.bttnOK.TabIndex = 0;
            this.bttnOK.Text = "Выбрать";
            this.bttnOK.UseVisualStyleBackColor = true;
            this.bttnOK.Click += new System.EventHandler(this.bttnOK_Click);
            // 
            // ScriptSelectionDlg
            // 
            this.AcceptButton = this.bttnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bttnCancel;
            this.ClientSize = new System.Drawing.Size(497, 389);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "ScriptSelectionDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Создание вычисляемого поля";
            this.Load += new System.EventHandler(this.ScrSelectionDlg_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.scrParamDGV)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ScriptFuncSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ScriptCategorySource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ScriptParamSource)).EndInit();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
	}
}
