/*
 * Event handlers and helpers for the main window's two trees, plus autosave of the open
 * transformation. The rule tree (rules read from Excel) and the destination tree (elements of the
 * target document) colour their cells from rule and binding state. Dragging a rule node onto a
 * destination node, or pressing Enter in the filter box, binds the rule to that element. A timer,
 * set from the backup menu, saves a .bak copy into a per-user folder whose path has the product
 * version removed. CheckBackupFiles offers to restore the newest copy, and DeleteBackupFiles
 * removes all of them.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Xml.Linq;
using System.Timers;
using Converter2010.Presenter;
using Converter2010.Presenter.Interfaces;
using Converter2010.Core;
using Converter2010.Core.Excel;
using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraLayout;
using Priledor;


namespace Converter2010
{
	public partial class MainForm : FormViewBase
	{
		// Made once: a font made on each paint of a cell is never freed.
		private Font _italicFont;

		/// <summary>
		/// Заполнение ячеек в ruleTreeList
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ruleTreeList_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
		{
			#region Excel sources
			// Steps run in priority order: the Excel italic style first, then the drag highlight,
			// which returns early, then the documentation colours.
			IRule rule = ruleTreeList_GetRuleByTreeListNode(e.Node);
			if (e.Column == colName && rule != null && rule.Source is ExcelRecordNumberDataSource)
			{
				// Built once from the font of the first cell that needs it, then reused for every
				// later Excel record-number name cell.
				e.Appearance.Font = _italicFont ?? (_italicFont = new Font(e.Appearance.Font, FontStyle.Italic));
				e.Appearance.ForeColor = Color.Gray;
			}
			// Ячейки с выделенными кнопками мыши
			if (e.Node == HotTrackNode) {
				// The drag highlight wins over any rule colour; the return skips the colouring
				// below.
				e.Appearance.BackColor = Color.PaleTurquoise;
				return;
			}
			// Ячейки, которые должны быть раскрашены "по документации"
			if (e.Node != (sender as TreeList).FocusedNode &&
				!(sender as TreeList).Selection.Contains(e.Node) &&
				rule != null)
			{
				// Nodes that are focused or selected are skipped so the tree's own selection
				// colour stays visible. A rule with an unfound field gets pink before its own
				// colour is checked, and a ColorARGB of 0 is treated as having no colour.
				if (rule.UnfindedField)
				{
					e.Appearance.BackColor = Color.Pink;
				} else
					if (rule.ColorARGB != 0)
				{
					e.Appearance.BackColor = Color.FromArgb(ruleTreeList_GetRuleByTreeListNode(e.Node).ColorARGB);
				}
			}
			#endregion
		}

		private void filterTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			// Arrow keys typed in the filter box drive the trees without leaving it. Ctrl moves
			// through the rule tree, and a plain arrow moves through the destination tree.
			switch (e.KeyCode)
			{
				case Keys.Down:
					if (e.Modifiers == Keys.Control)
					{
						if (ruleTreeList.FocusedNode != null)
						{
							// Deselecting the old rule first lets ruleTreeList_NodeCellStyle give
							// it back its documentation colour once focus leaves it.
							ruleTreeList.FocusedNode.Selected = false;
							ruleTreeList.MoveNext();
						}
					}
					else
					{
						dstTreeList.MoveNextVisible();
					}
					// Handled stops the text box from also acting on the key.
					e.Handled = true;
					break;

				case Keys.Up:
					if (e.Modifiers == Keys.Control)
					{
						if (ruleTreeList.FocusedNode != null)
						{
							ruleTreeList.FocusedNode.Selected = false;
							ruleTreeList.MovePrev();
						}
					}
					else
					{
						dstTreeList.MovePrevVisible();
					}
					e.Handled = true;
					break;
				case Keys.Enter:
					// Only after a successful bind does focus move to the next rule. The filter
					// text is selected, so typing replaces it when searching for that rule's
					// element.
					if (CallSetBind()) {
						ruleTreeList.FocusedNode.Selected = false;
						ruleTreeList.MoveNext();
						filterTextBox.SelectAll();
					}
					e.Handled = true;
					break;
			}
		}

		private void ruleTreeList_DragLeave(object sender, EventArgs e)
		{
				// Clears the drag highlight when the cursor leaves the rule tree.
				HotTrackNode = null;
		}

		private void ruleTreeList_CustomNodeCellEditForEditing(object sender, GetCustomNodeCellEditEventArgs e)
		{
			if (e.Column == colFilter)
			{
				IRule rule = ruleTreeList_GetRuleByTreeListNode(e.Node);
				// Group nodes (those with children) and rules filtered by GUID get read-only
				// filter buttons. Every other rule gets the editable button set, looked up by name
				// in the tree's repository.
				if (e.Node.HasChildren || (rule != null && rule.FieldFilter is GuidFieldFilter))
				{
					e.RepositoryItem = readonlyFilterEditButtons;
				}
				else
				{
					e.RepositoryItem = ruleTreeList.RepositoryItems[ruleTreeListFilterEditButtons.Name];
				}
			}
		}

		private void ruleTreeListFilterEditButtons_ButtonClick(object sender, ButtonPressedEventArgs e)
		{
			// With no current rule the click is ignored; otherwise the rule's filter is removed.
			var rule = GetCurrentRule();
			if (rule == null)
			{
				return;
			}
			rule.ClearFilter();
		}

		private void ToolStripMenuItemHelpGettingStarted_Click(object sender, EventArgs e)
		{
			// Opens help at the navigator and keyword the help provider holds for this form.
			Help.ShowHelp(this, _helpProvider.HelpNamespace, _helpProvider.GetHelpNavigator(this), _helpProvider.GetHelpKeyword(this));
		}

		private void ruleTreeListSourcePathEditButton_ButtonClick(object sender, ButtonPressedEventArgs e)
		{
			var rule = GetCurrentRule();
			if (rule == null)
			{
				return;
			}
			(rule.Source as ExcelRuleDataSource).ShowInExcel();
		}

		private void ToolStripMenuItemServiceRegister_Click(object sender, EventArgs e)
		{
			// The form's window handle is passed as a 32-bit integer.
			Priledor.Utils.ShowRegDialog(this.Handle.ToInt32());
		}

		private void ruleTreeList_CustomDrawEmptyArea(object sender, CustomDrawEmptyAreaEventArgs e)
		{
			// When the rule tree is empty, a hint to drag a table or field from Excel is drawn,
			// and Handled suppresses the default empty-area drawing.
			if (ruleTreeList.Nodes.Count == 0)
			{
				// Нарисуем подсказку
				ruleTreeList.Appearance.Empty.DrawBackground(e.Cache, e.Bounds);
				ruleTreeList.Appearance.Empty.DrawString(e.Cache,
					"Для начала работы выделите в Excel таблицу или поле и перетащите в это окно",
					e.Bounds);
				e.Handled = true;
			}
		}

		private void modules_Properties_EditValueChanged(object sender, EventArgs e)
		{
			// Moves the module binding source to the picked item, then resizes the document popup,
			// because its list comes from the new current module.
			moduleListSource.Position = ((DevExpress.XtraEditors.LookUpEdit)sender).ItemIndex;
			SetDocumentsLookUpEditPopupHeight();
		}

		private void SetDocumentsLookUpEditPopupHeight()
		{
			// Size(0, 0) leaves the popup at its default size. For example, 9 documents give
			// height 0, 10 to 30 give 300, and 31 or more give 500; only that one ProgId also sets
			// a minimum width.
			int height = 0, width = 0;

			if (!(moduleListSource.Current is DummyModule))
			{
				int count = ((DstModule)moduleListSource.Current).GetDstDocumentList().Count;

				if (count >= 10 && count <= 30)
				{
					height = 300;
				}
				else if (count > 30)
				{
					height = 500;
				}

				if (((DstModule)moduleListSource.Current).ProgId == "ConvFrmlDocs.clsConvFormalizedDocs")
				{
					width = 350;
				}
			}

			documents.Properties.PopupFormMinSize = new Size(width, height);
		}

		private void documents_EditValueChanged(object sender, EventArgs e)
		{
			// Keeps the document binding source in step with the lookup, then updates the button
			// that depends on the new document.
			documentListSource.Position = ((DevExpress.XtraEditors.LookUpEdit)sender).ItemIndex;
			SetShowDocButtonEnable();
		}

		private void SetShowDocButtonEnable()
		{
			DstDocument doc = documentListSource.Current as DstDocument;

			if (doc != null)
			{
				string schemeFileName = doc.SchemaFileName;
				// Looks beside the schema for a config file, e.g. a schema at C:\x\doc.xsd leads
				// to C:\x\doc.cfg.xml. Failing that it looks for a file named by DocTypeId; either
				// file enables the button.
				string directory = Path.GetDirectoryName(schemeFileName) + @"\";
				string fileName = Path.GetFileNameWithoutExtension(schemeFileName) + ".cfg.xml";

				showDocButton.Enabled = File.Exists(directory + fileName);

				if (!showDocButton.Enabled)
				{
					showDocButton.Enabled = File.Exists(directory + doc.DocTypeId);
				}
			}
			else
			{
				showDocButton.Enabled = false;
			}
		}

		private void ruleTreeList_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
		{
			// Forces a repaint so the focus-dependent colouring in ruleTreeList_NodeCellStyle is
			// reapplied to the old and new focused nodes.
			ruleTreeList.LayoutChanged();
		}

		private void convLayoutControl_LayoutUpgrade(object sender, DevExpress.Utils.LayoutUpgradeEventArgs e)
		{
			// Layouts saved as version 1 need both upgrade steps; version 2 needs only the second.
			if (e.PreviousVersion == "1")
			{
				layoutControlItem7.RestoreFromCustomization(layoutControlItem5, DevExpress.XtraLayout.Utils.InsertType.Right);
				SecondLayoutUpgrade();
			}
			if (e.PreviousVersion == "2")
			{
				SecondLayoutUpgrade();
			}
		}

		private void SecondLayoutUpgrade()
		{
			// BeginUpdate batches the moves into one relayout, and the finally unlocks the layout
			// even if a step throws.
			convLayoutControl.BeginUpdate();
			try {
				layoutControlGroup6.RestoreFromCustomization();
				layoutControlGroup6.Move(layoutControlItem1, DevExpress.XtraLayout.Utils.InsertType.Top);
				layoutControlGroup6.AddItem(layoutControlItem1, layoutControlGroup5, DevExpress.XtraLayout.Utils.InsertType.Left);
				layoutControlGroup6.AddItem(splitterItem3, layoutControlItem1, DevExpress.XtraLayout.Utils.InsertType.Right);
			} finally {
				convLayoutControl.EndUpdate();
			}
		}

		private void dstTreeList_DragEnter(object sender, DragEventArgs e)
		{
			try
			{
				// Only tree nodes dragged from the rule tree may be dropped here, as a copy.
				if (DroppedDataIsTreeListNode(e.Data))
				{
					e.Effect = DragDropEffects.Copy;
				}
				else
				{
					e.Effect = DragDropEffects.None;
				}
			}
			catch(Exception ex)
			{
				ApplicationErrorHandler.HandleError(ex);
			}
		}

		private void dstTreeList_DragOver(object sender, DragEventArgs e)
		{
			try
			{
				if (DroppedDataIsTreeListNode(e.Data))
				{
					// Tracks the destination cell under the cursor so dstTreeList_NodeCellStyle
					// can highlight the drop target; anywhere outside a cell clears the highlight.
					Point clientPoint = dstTreeList.PointToClient(new Point(e.X, e.Y));
					TreeListHitInfo hitInfo = dstTreeList.CalcHitInfo(clientPoint);
					if (hitInfo.HitInfoType == HitInfoType.Cell)
					{
						HotTrackDstNode = hitInfo.Node;
					}
					else
					{
						HotTrackDstNode = null;
					}
				}
				else
				{
					e.Effect = DragDropEffects.None;
				}
			}
			catch(Exception ex)
			{
				// Exceptions go to ApplicationErrorHandler instead of escaping the drag handler.
				ApplicationErrorHandler.HandleError(ex);
			}
		}

		private void dstTreeList_DragLeave(object sender, EventArgs e)
		{
			HotTrackDstNode = null;
		}

		/// <summary>
		/// Заполнение ячеек в dstTreeList
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void dstTreeList_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
		{
			#region Mouse hot tracking
			// Highlighting when dragging rule-node above destination-node
			if (e.Node == HotTrackDstNode) {
				e.Appearance.BackColor = Color.PaleTurquoise;
				return;
			}
			#endregion
			// раскраска зависит от состояния привязки элементов приемника, различные элементы могут быть одинакового имени
			DstTreeListNode dstNode = e.Node as DstTreeListNode;
			// Focus gets fixed blue and white. Otherwise bound elements are light blue, and
			// unbound elements with MinOccurs above zero are bisque as required.
			if (e.Node == (sender as TreeList).FocusedNode)
			{
				e.Appearance.BackColor = Color.CornflowerBlue;
				e.Appearance.ForeColor = Color.White;
			}
			else if (dstNode.Element != null)
			{
				if (dstNode.Element.IsBinded())
				{
					// привязанные ячейки 
					e.Appearance.BackColor = Color.LightBlue;
				}
				else if (dstNode.Element.MinOccurs > 0)
				{
					// не привязанные обязательные ячейки 
					e.Appearance.BackColor = Color.Bisque;
				}
			}
			// Table elements always get the table font, including the focused node.
			if (dstNode.Element != null && dstNode.Element.IsTable())
			{
				e.Appearance.Font = dstTreeList.TableNodeFont;
			}
		}

		private void dstTreeList_DragDrop(object sender, DragEventArgs e)
		{
			try
			{
				// The highlight is cleared first, so it disappears even if the drop fails or lands
				// outside a node.
				HotTrackDstNode = null;
				if (DroppedDataIsTreeListNode(e.Data))
				{
					Point clientPoint = dstTreeList.PointToClient(new Point(e.X, e.Y));
					TreeListNode dstNode = treeList_GetNodeByClientPoint(dstTreeList, clientPoint);
					if (dstNode != null)
					{
						DstTreeListNode node = dstNode as DstTreeListNode;
						IElement destElement = node.Element;
						// The dragged data is the rule tree's node; its rule is bound to the
						// element under the drop point.
						TreeListNode srcTreeListNode = e.Data.GetData(typeof(TreeListNode)) as TreeListNode;
						IRule rule = ruleTreeList_GetRuleByTreeListNode(srcTreeListNode);
						SetBind(rule, destElement);
					}
				}
			}
			catch(Exception ex)
			{
				ApplicationErrorHandler.HandleError(ex);
			}
		}

		private TreeListNode HotTrackDstNode
		{
			get
			{
				return _hotTrackDstNode;
			}
			set
			{
				// Repaints only on a change, invalidating both the old node (to drop its
				// highlight) and the new one (to draw it).
				if (_hotTrackDstNode != value)
				{
					TreeListNode oldHotTrackDstNode = _hotTrackDstNode;
					_hotTrackDstNode = value;
					dstTreeList.InvalidateNode(oldHotTrackDstNode);
					dstTreeList.InvalidateNode(_hotTrackDstNode);
				}
			}
		}

		private void toolStripButton1_Click(object sender, EventArgs e)
		{
			// The dialog edits the transformation's sources; the rule tree is reloaded only when
			// it closes with OK, and the view is disposed either way.
			using (var view = ViewManager.CreateView<ISourcesSelectionForm>(PresenterParam.From<Transformation>(_tf)))
			{
				if (ViewManager.ShowViewDialog(view) == Converter2010.Presenter.UiTypeWrappers.DialogResult.OK)
				{
					ruleTreeList.RefreshDataSource();
				}
			}
		}
		
		private void ToolStripMenuItemChangeRange_Click(object sender, EventArgs e)
		{
			IRule rule = GetCurrentRule();
			// Range selection only applies to table rules; other rules and no selection are
			// ignored.
			if (rule == null || !rule.IsTable())
			{
				return;
			}
			using (var view = ViewManager.CreateView<IRangeSelectionView>(PresenterParam.From<IRule>(rule)))
			{
				if (ViewManager.ShowViewDialog(view) == Converter2010.Presenter.UiTypeWrappers.DialogResult.OK)
				{
					ruleTreeList.RefreshDataSource();
				}
			}
		}
		
		private void toolStripCheckExcel_Click(object sender, EventArgs e)
		{
			using (var view = ViewManager.CreateView<IDataValidationView>(PresenterParam.From<Transformation>(_tf)))
			{
				if (ViewManager.ShowViewDialog(view) == Converter2010.Presenter.UiTypeWrappers.DialogResult.OK)
				{
					ruleTreeList.RefreshDataSource();
				}
			}
		}

		/// <summary>
		/// Раскрытие узла ruleTreeList
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ruleTreeList_AfterExpand(object sender, NodeEventArgs e)
		{
			// Visibility of the expanded node's children is worked out each time it expands.
			ruleTreeList_SetNodeVisible(e.Node.Nodes);
		}

		private void showDocButton_Click(object sender, EventArgs e)
		{
			DstDocument doc = documentListSource.Current as DstDocument;

			if (doc != null)
			{
				string schemeFileName = doc.SchemaFileName;
				string directory = Path.GetDirectoryName(schemeFileName) + @"\";
				string fileName = Path.GetFileNameWithoutExtension(schemeFileName) + ".cfg.xml";

				// Here the DocTypeId file is tried before the .cfg.xml file, so it wins when both
				// exist. With neither, no form opens.
				if (File.Exists(directory + doc.DocTypeId))
				{
					fileName = directory + doc.DocTypeId;
				}
				else if (File.Exists(directory + fileName))
				{
					fileName = directory + fileName;
				}
				else
				{
					fileName = string.Empty;
				}
				
				if (!string.IsNullOrEmpty(fileName))
				{
					DocumentForm formDocument = new DocumentForm();
					formDocument.Text = doc.Description + '/' + doc.ModuleName;
					// The presenter ties the document form to the transformation and the chosen
					// document before the form is shown.
					PpdFormBinder binder = new PpdFormBinder(this.ViewManager, this._tf);
					DocumentFormPresenter presenter = new DocumentFormPresenter(formDocument, fileName, binder, doc, _tf);
					formDocument.Show();
				}
			}
		}

		/// <summary>
		/// Устанавливает таймер на автоматическое сохранение преобразования, или отключает его, если interval = 0.
		/// </summary>
		/// <param name="interval"></param>
		private void SetBackupTimer(int interval)
		{
			// The previous timer is stopped first, so a call with 0 or less only turns autosave
			// off.
			if (saveBackupTimer != null)
				saveBackupTimer.Enabled = false;

			// интервал сохранения не определен -- выход
			if (interval <= 0)
				return;

			// В интервале указывается количество минут, но на самом деле счет идет на миллисекунды -- уточняем
			saveBackupTimer = new System.Timers.Timer(interval * 60000);
 
			// Hook up the Elapsed event for the timer. The form raises it on the UI thread, so the
			// save does not run while the user changes the rules.
			saveBackupTimer.SynchronizingObject = this;
			saveBackupTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnBackupTimedEvent);
			// AutoReset keeps the timer repeating; OnBackupTimedEvent pauses and resumes it around
			// each save.
			saveBackupTimer.AutoReset = true;
			saveBackupTimer.Enabled = true;
		}

		/// <summary>
		/// Автосохранение
		/// </summary>
		/// <param name="source"></param>
		/// <param name="e"></param>
		private void OnBackupTimedEvent(Object source, ElapsedEventArgs e)
		{
			// The timer is paused while saving so that a slow save is not overlapped by the next
			// tick. Enabling it again restarts the full interval, so saves are spaced one interval
			// apart from the end of the previous save. A tick that waited for the UI thread while
			// autosave was turned off neither saves nor turns it on again.
			if (!saveBackupTimer.Enabled)
				return;
			saveBackupTimer.Enabled = false;

			try
			{
				// The backup is named after the transformation and written to the version-free
				// user folder, so CheckBackupFiles finds it on the next start.
				_tf.SaveToFile(Path.Combine(GetUserAppDataPath(), _tf.Name + ".bak"), _unbindedRuleHelper.UnbindedRuleKind);
			}
			catch (Exception ex)
			{
				// A failed save is only logged, and the timer is resumed below, so the next
				// interval tries again.
				log.Error(string.Format("Ошибка автоматического сохранения резервной копии: {0}", ex.Message));
			}

			saveBackupTimer.Enabled = true;
		}

		/// <summary>
		/// Удаление резервных копий
		/// </summary>
		private void DeleteBackupFiles()
		{
			// Each delete has its own try, so one file that cannot be deleted does not stop the
			// rest; only the top folder is searched.
			foreach (string fileName in Directory.GetFiles(GetUserAppDataPath(), "*.bak", SearchOption.TopDirectoryOnly))
			{
				try
				{
					File.Delete(fileName);
				}
				catch (Exception ex)
				{
					log.Error(string.Format("Ошибка удаления файла резервной копии: {0}", ex.Message));
				}
			}
		}

		/// <summary>
		/// Определяет путь к пользовательскому профилю без учета версии.
		/// </summary>
		/// <returns></returns>
		private string GetUserAppDataPath()
		{
			// LocalUserAppDataPath ends in a product-version folder. Cutting "\" plus that
			// version, e.g. ...\App\<version> to ...\App, gives a folder that every version of the
			// program shares.
			string appDataPath = Application.LocalUserAppDataPath;
			string curAppDataPath = '\\' + Application.ProductVersion;
			// LastIndexOf removes the last occurrence of the version segment, wherever it is.
			int n = appDataPath.LastIndexOf(curAppDataPath);

			// Если версии в пути нет, то сразу возвращаем appDataPath, в противном случае -- обрезаем
			if (n == -1)
			{
				return appDataPath;
			}
			else
			{
				return appDataPath.Remove(n, curAppDataPath.Length);
			}
		}

		/// <summary>
		/// Проверяет наличие резервных копий в каталоге пользовательских настроек и выводит запрос о
		/// восстановлении (с сохранением) или удалении найденных файлов.
		/// </summary>
		private void CheckBackupFiles()
		{
			// Newest by last write time; FirstOrDefault yields null when no backup exists, which
			// the check below catches.
			string newestFile = Directory.GetFiles(GetUserAppDataPath(), "*.bak", SearchOption.TopDirectoryOnly).OrderByDescending(File.GetLastWriteTime).FirstOrDefault();

			if (string.IsNullOrEmpty(newestFile))
			{
				return;
			}

			// Answering No deletes every backup; answering Yes but cancelling the save dialog
			// keeps them, so the question is asked again next time.
			if (MessageBox.Show(string.Format("Предыдущий сеанс работы программы завершился некорректно. Восстановить файл \"{0}\"?", Path.GetFileNameWithoutExtension(newestFile)), Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				SaveFileDialog dlg = new SaveFileDialog();

				dlg.Filter = GetFileDialogFilter();
				// The default save target is the user's documents folder, using the backup's name
				// without the .bak extension.
				dlg.FileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Path.GetFileNameWithoutExtension(newestFile));
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					try
					{
						if (File.Exists(dlg.FileName))
						{
							// File.Move fails if the target exists, so an existing file the user
							// chose to overwrite is deleted first.
							File.Delete(dlg.FileName);
						}

						File.Move(newestFile, dlg.FileName);
						if (MessageBox.Show("Открыть сохраненный файл?", Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
						{
							OpenFile(dlg.FileName);
						}

						// The remaining backups are deleted only after a successful move; an
						// exception skips this and goes to the error handler.
						DeleteBackupFiles();
					}
					catch (Exception ex)
					{
						ApplicationErrorHandler.HandleError(ex);
					}
				}
			}
			else
			{
				DeleteBackupFiles();
			}
		}

		private void ToolStripMenuItemSaveBackupDisabled_Click(object sender, EventArgs e)
		{
			SetBackupInterval(0);
		}

		private void ToolStripMenuItemSaveBackupInterval1_Click(object sender, EventArgs e)
		{
			SetBackupInterval(5);
		}

		private void ToolStripMenuItemSaveBackupInterval2_Click(object sender, EventArgs e)
		{
			SetBackupInterval(15);
		}

		private void ToolStripMenuItemSaveBackupInterval3_Click(object sender, EventArgs e)
		{
			SetBackupInterval(30);
		}

		private void SetBackupInterval(int interval)
		{
			// All four items are unchecked first, so exactly one ends up checked.
			ToolStripMenuItemSaveBackupDisabled.Checked = false;
			ToolStripMenuItemSaveBackupInterval1.Checked = false;
			ToolStripMenuItemSaveBackupInterval2.Checked = false;
			ToolStripMenuItemSaveBackupInterval3.Checked = false;

			_backupInterval = interval;

			switch (interval)
			{
				case 5:
					ToolStripMenuItemSaveBackupInterval1.Checked = true;
					break;
				case 15:
					ToolStripMenuItemSaveBackupInterval2.Checked = true;
					break;
				case 30:
					ToolStripMenuItemSaveBackupInterval3.Checked = true;
					break;
				// Any value other than 5, 15 or 30 checks the disabled item and stores 0, e.g. a
				// call with 0 shows autosave as off.
				default:
					ToolStripMenuItemSaveBackupDisabled.Checked = true;
					_backupInterval = 0;
					break;
			}

			// Minutes are turned into milliseconds by SetBackupTimer, e.g. 15 gives 900000 ms.
			SetBackupTimer(interval);
		}

		private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Logs why the window closed, such as a user close or a Windows shutdown.
			log.Info(string.Format("Application closed (Reason = {0})", e.CloseReason));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// components holds the designer-created components; they are disposed only when
				// Dispose is called explicitly, not from the finalizer.
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}
