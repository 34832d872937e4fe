/*
 * Wires six shared help and service commands of a menu strip to handlers, finding each item by
 * name anywhere in the menu tree. The constructor searches for each name once. An item found
 * exactly once is enabled and gets its Click handler; a name found zero or several times is left
 * as it is. The handlers show an about box or a news file, send a support request with a log file
 * attached, request a renewal, or start the setup program elevated with a command-line switch.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Priledor;

namespace Converter2010
{

    internal class PriledorCommonMenuItems
    {
        private MenuStrip _Menu;

        public PriledorCommonMenuItems(MenuStrip menu)
        {
            _Menu = menu;
            SetHandlers();
        }

        private void SetHandlers()
        {
            SetHandler("ToolStripMenuItemHelpAbout", new EventHandler(HelpAboutBox_Click));
            SetHandler("ToolStripMenuItemShowNews", new EventHandler(ShowNews_Click));
            SetHandler("ToolStripMenuItemServiceRequestToSupport", new EventHandler(RequestToSupport_Click));
            SetHandler("ToolStripMenuItemServiceOrderRenew", new EventHandler(OrderRenew_Click));
            SetHandler("ToolStripMenuItemServiceStationSetup", new EventHandler(SetupAsStation_Click));
            SetHandler("ToolStripMenuItemServiceCheckVersion", new EventHandler(SetupCheckVersion_Click));
        }

        private void SetHandler(string MenuItemName, EventHandler handler)
        {
            ToolStripItem[] item = Find(_Menu.Items, MenuItemName);
            // A name matched zero times or more than once is not enabled here and gets no handler.
            if (item.GetLength(0) == 1)
            {
                item[0].Enabled = true;
                item[0].Click += handler;
            }
        }

        /// <summary>
        /// Items.Find(name, true) of Mono's Windows Forms looks into the sub-menus of items of that
        /// name only, so the sub-menus are searched here.
        /// </summary>
        private static ToolStripItem[] Find(ToolStripItemCollection items, string name)
        {
            var found = new System.Collections.Generic.List<ToolStripItem>();
            // Depth-first walk: each item is checked by name and then its drop-down items are
            // searched recursively, so matches at any depth come back in menu order.
            foreach (ToolStripItem item in items)
            {
                if (item.Name == name)
                    found.Add(item);
                var dropDown = item as ToolStripDropDownItem;
                if (dropDown != null)
                    found.AddRange(Find(dropDown.DropDownItems, name));
            }
            return found.ToArray();
        }

        void HelpAboutBox_Click(object sender, EventArgs e)
        {
            PriledorTools.AboutBox(Priledor.Utils.GetAssemblyTitle(Assembly.GetExecutingAssembly()),
                Priledor.Utils.GetVersionFromSetupIni(""), "2011", "support@vendor.example", "", 0);
        }

        void ShowNews_Click(object sender, EventArgs e)
        {
            // The news file is looked up in the application's startup folder.
            var fileName = Application.StartupPath + "\\whatsnewcnv2010.rtf";
            PriledorTools.NewsShow(fileName, "Последние изменения", 0, 0, 4292138214u, 0);
        }

        void RequestToSupport_Click(object sender, EventArgs e)
        {
            // The wait cursor is shown while the log file is produced. DoEvents lets the cursor
            // change be painted before the blocking call. The finally block restores the cursor
            // even if GetLogFile throws, and that exception still propagates.
            Application.UseWaitCursor = true;
            Application.DoEvents();
            string logFileName;
            try
            {
                logFileName = LogFileControler.GetLogFile();
            }
            finally
            {
                Application.UseWaitCursor = false;
                Application.DoEvents();
            }
            
            var s = new System.Text.StringBuilder();
            if (System.IO.File.Exists(logFileName))
            {
                // The attachment string is the path, then a caption, then an empty entry, each
                // followed by a null character. It stays empty when no log file exists.
                s.Append(logFileName + "\0" + "log-файл\0" + "\0");
            }

            PriledorTools.SupportRequest(Priledor.Utils.ProgramPath(), s.ToString(), 0u);
            // The log file is deleted after SupportRequest returns.
            if (System.IO.File.Exists(logFileName)) System.IO.File.Delete(logFileName);
        }

        void OrderRenew_Click(object sender, EventArgs e)
        {
            PriledorTools.PriledorOrderRenew2(Priledor.Utils.ProgramPath(), 0u);
        }

        void SetupAsStation_Click(object sender, EventArgs e)
        {
            RunSetup("/STATION");
        }

        private void RunSetup(string arguments)
        {
            // With UseShellExecute, the "runas" verb asks Windows to start the setup program
            // elevated. The Process object is disposed right after Start, which does not stop the
            // started program.
            using (var setup = new System.Diagnostics.Process
            {
                StartInfo =
                {
                    FileName = Priledor.Utils.ProgramPath() + "CTMSETUP.EXE",
                    Arguments = arguments,
                    UseShellExecute = true,
                    Verb = "runas"
                }
            })
                setup.Start();
        }

        private void SetupCheckVersion_Click(object sender, EventArgs e)
        {
            RunSetup("/CHECK");
        }
    }
}
