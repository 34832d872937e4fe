/*
 * Main-window logic that ties a transformation scheme, held in _tf and shown in ruleTreeList, to a
 * destination document picked through the module and document lists and shown in dstTreeList. Menu
 * handlers create, open and save schemes. The binding methods attach a rule to the focused
 * destination element, then refresh both trees and jump to the bound element. Choosing a module
 * reloads the document list, and choosing a document reloads the destination tree, so code that
 * selects a target must set the module before it looks up the document. Settings and backup files
 * are restored on load, and recorded and removed on closing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Converter2010.Core;
using Converter2010.Core.Excel;
using Converter2010.Presenter;
using Converter2010.Presenter.Interfaces;
using DevExpress.XtraTreeList.Nodes;

namespace Converter2010
{
	/// <summary>
	/// The main window: the scheme's rule tree beside the destination document's tree.
	/// </summary>
	public partial class MainForm : FormViewBase
	{
		private readonly Transformation _tf;
		private readonly UnbindedRuleHelper _unbindedRuleHelper = new UnbindedRuleHelper();
		private readonly AppConfig _appConfig = new AppConfig();
		private readonly ToolTip _ruleToolTip = new ToolTip();
		private BoundRulesListDataSource _boundRulesList;
		private TreeListNode _hotTrackNode;
		private TreeListNode _hotTrackDstNode;
		private System.Timers.Timer saveBackupTimer;
		/// <summary>
		/// Kept so that OnFormClosing can write the current interval back to the configuration.
		/// </summary>
		private int _backupInterval;

		public MainForm()
		{
			InitializeComponent();
			ViewRegistrationHelper.RegisterViews(ViewManager);
			new PriledorCommonMenuItems(mainMenu);

			_tf = new Transformation();
			// The rule tree shows the children of a node wrapper around _tf, so later changes made
			// through _tf reach the tree when its data source is refreshed.
			ruleTreeList.DataSource = new TreeListRuleNode(_tf, new RuleAccessor(_tf)).TreeListChilds;
			SetupRuleTreeListCellEditors();

			foreach (var script in ScriptManager.GetSimpleScriptList())
			{
				// The script key travels in Tag and the display text in Text, because every item
				// shares one click handler that only has the sender to go by.
				var item = new ToolStripMenuItem(script.Value) { Tag = script.Key };
				item.Click += SimpleScriptToolStripMenuItem_Click;
				SimpleScriptToolStripMenuItem.DropDownItems.Add(item);
			}

			// Handlers are attached before the module list is assigned, so the change of current
			// module caused by that assignment already fills the document list.
			moduleListSource.CurrentChanged += moduleListSource_CurrentChanged;
			documentListSource.CurrentChanged += documentListSource_CurrentChanged;
			moduleListSource.DataSource = DstModuleManager.GetModuleList();
			modules.SelectedIndex = 0;
		}

		/// <summary>
		/// Loads a scheme (.cnvtx) into the rule tree.
		/// </summary>
		public void OpenFile(string fileName)
		{
			// An invalid file is rejected before _tf is touched, so the scheme already loaded
			// stays intact.
			if (!Transformation.IsValidCnvtxFile(fileName))
			{
				MessageBox.Show(string.Format("Файл '{0}' не является схемой переноса", fileName), Application.ProductName,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// EndUpdate sits in finally so the tree resumes drawing even when Load throws; the
			// window title is then left unchanged.
			ruleTreeList.BeginUpdate();
			try
			{
				_tf.Load(fileName);
			}
			finally
			{
				ruleTreeList.EndUpdate();
			}
			Text = _tf.Name + " - " + Application.ProductName;
			dstTreeList.Refresh();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			_appConfig.Restore(this, ruleTreeList, convLayoutControl);
			SetBackupInterval(_appConfig.backupInterval);
			CheckBackupFiles();
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			_appConfig.Record(this, ruleTreeList, convLayoutControl, _backupInterval);
			SetBackupTimer(0);
			DeleteBackupFiles();
			// base.OnFormClosing, which raises FormClosing, runs last, so settings are recorded
			// and backups removed even if a subscriber cancels the close.
			base.OnFormClosing(e);
		}

		#region Схема: создание, открытие, сохранение

		private string GetFileDialogFilter()
		{
			return "Схемы переноса (*.cnvtx)|*.cnvtx|Все файлы (*.*)|*.*";
		}

		private void ToolStripMenuItemFileNew_Click(object sender, EventArgs e)
		{
			_tf.New();
			Text = Application.ProductName;
		}

		private void ToolStripMenuItemFileOpen_Click(object sender, EventArgs e)
		{
			using (var dlg = new OpenFileDialog { Filter = GetFileDialogFilter() })
			{
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					OpenFile(dlg.FileName);
				}
			}
		}

		private void ToolStripMenuItemFileSave_Click(object sender, EventArgs e)
		{
			// When Save with the unbound-rule kind reports false, the user is asked for a file
			// name through Save As instead.
			if (!_tf.Save(_unbindedRuleHelper.UnbindedRuleKind))
			{
				ToolStripMenuItemFileSaveAs_Click(sender, e);
			}
		}

		private void ToolStripMenuItemFileSaveAs_Click(object sender, EventArgs e)
		{
			// The dialog starts at the scheme's current file; a null name is replaced by an empty
			// string.
			using (var dlg = new SaveFileDialog { Filter = GetFileDialogFilter(), FileName = _tf.FileName ?? "" })
			{
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					_tf.Save(dlg.FileName, _unbindedRuleHelper.UnbindedRuleKind);
					Text = _tf.Name + " - " + Application.ProductName;
				}
			}
		}

		#endregion

		#region Модуль и документ приемник

		private void moduleListSource_CurrentChanged(object sender, EventArgs e)
		{
			var module = moduleListSource.Current as IDstModule;
			// With no module selected the document list is cleared; the combo then follows the new
			// list's position.
			documentListSource.DataSource = module != null ? module.GetDstDocumentList() : null;
			documents.SelectedIndex = documentListSource.Position;
		}

		private void documentListSource_CurrentChanged(object sender, EventArgs e)
		{
			var doc = documentListSource.Current as IDstDocument;
			if (doc != null)
			{
				dstTreeList.ShowSelectedDocument(doc);
			}
		}

		private void filterTextBox_TextChanged(object sender, EventArgs e)
		{
			var doc = documentListSource.Current as IDstDocument;
			// The filter is set before the document is shown again, so the redisplay already
			// applies the new text; with no current document only the filter is stored.
			dstTreeList.FilterText = filterTextBox.Text;
			if (doc != null)
			{
				dstTreeList.ShowSelectedDocument(doc);
			}
		}

		/// <summary>
		/// Shows the element that the rule is bound to: picks its module and document and
		/// focuses the element in the destination tree.
		/// </summary>
		private void SelectRuleTargetInDstTreeList(IRule rule)
		{
			if (rule.BoundTo == null)
			{
				return;
			}

			IDstDocument doc = rule.BoundTo.Document;
			var moduleList = (IList<IDstModule>)moduleListSource.DataSource;
			// The module is matched by ProgId against the document's ModuleID. Changing the
			// selection reloads documentListSource, which is why the document is searched for
			// afterwards.
			int moduleIndex = moduleList.ToList().FindIndex(m => m.ProgId == doc.ModuleID);
			// Selection changes only when a match exists and differs, so handlers are not raised
			// again for the module that is already shown.
			if (moduleIndex >= 0 && modules.SelectedIndex != moduleIndex)
			{
				modules.SelectedIndex = moduleIndex;
			}

			int docIndex = documentListSource.List.Cast<IDstDocument>().ToList().FindIndex(d => d.ID == doc.ID);
			if (docIndex >= 0 && documents.SelectedIndex != docIndex)
			{
				documents.SelectedIndex = docIndex;
			}

			dstTreeList.SelectNodeByElement(rule.BoundTo);
		}

		#endregion

		#region Привязка правил

		/// <summary>
		/// Binds the rule to the element focused in the destination tree.
		/// </summary>
		private void SetBind(IRule rule)
		{
			if (dstTreeList.FocusedNode != null)
			{
				// The focused node is expected to be a DstTreeListNode; its element is what the
				// rule is bound to.
				SetBind(rule, ((DstTreeListNode)dstTreeList.FocusedNode).Element);
			}
		}

		private void SetBind(IRule rule, IElement element)
		{
			if (rule == null || element == null)
			{
				return;
			}

			try
			{
				// A ConverterException here means the kinds do not match: a table rule may only go
				// to a document table, and a field rule only to a document field.
				rule.Bind(element, RuleBindingDirection.ToNewRow);
			}
			catch (ConverterException)
			{
				MessageBox.Show(rule.IsTable() ? "Таблицу можно связать только с таблицей документа" : "Поле можно связать только с полем документа",
					Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				// On a refused binding both trees are left as they were and nothing is selected.
				return;
			}

			ruleTreeList.RefreshDataSource();
			dstTreeList.Refresh();
			SelectRuleTargetInDstTreeList(rule);
		}

		/// <summary>
		/// Binds the focused rule to the focused destination element; false when either is missing.
		/// </summary>
		private bool CallSetBind()
		{
			IRule rule = GetCurrentRule();
			if (rule == null || dstTreeList.FocusedNode == null)
			{
				return false;
			}

			SetBind(rule);
			// The result is whether the rule has a binding once the attempt is over.
			return rule.BoundTo != null;
		}

		private void ClearDestination(IRule rule)
		{
			if (rule == null)
			{
				return;
			}

			rule.Unbind();
			ruleTreeList.RefreshDataSource();
			dstTreeList.Refresh();
		}

		#endregion

		#region Правила

		/// <summary>
		/// A paste or drop of an Excel link adds a table or field rule for the linked range.
		/// </summary>
		private void PasteFromClipboard(IDataObject data)
		{
			string initString = ClipboardHandler.GetInitString(data);
			ISrcDocument document = SrcDocumentManager.CreateDocument(SrcDocumentType.Excel, initString);
			// One init string both opens the Excel document and defines the linked range for the
			// data source; the new rule is added at the top level of the scheme.
			IRuleDataSource dataSource = document.CreateRuleDataSource(initString);
			var rule = new Rule(_tf, dataSource, true);
			_tf.AddChildRule(rule, true);
		}

		/// <summary>
		/// Puts a script rule right after the rule it was made for.
		/// </summary>
		private void AddScriptRule(IRule newRule, IRule nearRule)
		{
			// The new rule goes under the same parent as nearRule, directly after it, and its node
			// is then focused; nearRule must therefore have a Parent.
			nearRule.Parent.InsertChildRule(newRule, nearRule, RuleInsertDirection.After, true);
			ruleTreeList.FocusedNode = ruleTreeList_GetNodeByRule(newRule, ruleTreeList.Nodes);
		}

		/// <summary>
		/// Rule properties: a script rule opens the computed-field dialog, a table rule the
		/// range dialog.
		/// </summary>
		private void EditRule(IRule rule)
		{
			if (rule.Source is ScriptRuleDataSource)
			{
				// If the created view is not a ScriptSelectionDlg, the as-cast yields null and the
				// using block skips the dialog. The tree is refreshed only when the user confirms
				// with OK.
				using (var dialog = ViewManager.CreateView<IScriptSelectionDlg>(PresenterParam.From(rule)) as ScriptSelectionDlg)
				{
					dialog.WorkMode = ScriptSelectionDlg.DialogMode.Edit;
					dialog.EditedRule = rule;
					dialog.AllRules = _tf.Childs;
					if (ViewManager.ShowViewDialog(dialog) == Converter2010.Presenter.UiTypeWrappers.DialogResult.OK)
					{
						ruleTreeList.RefreshDataSource();
					}
				}
			}
			else if (rule.IsTable())
			{
				// A table rule reuses the Change Range menu handler. Rules that are neither
				// scripts nor tables open nothing.
				ToolStripMenuItemChangeRange_Click(this, EventArgs.Empty);
			}
		}

		private void SetReportAboutRule(IRule rule)
		{
			// The tooltip belongs to the whole tree control, so each call replaces the text left
			// by the previous rule.
			_ruleToolTip.SetToolTip(ruleTreeList, rule.GetDescription());
		}

		#endregion
	}
}
