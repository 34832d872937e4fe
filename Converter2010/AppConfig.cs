/*
 * Keeps per-user settings as XML files in one folder built by GetFileName, which removes the
 * product version segment from the local app data path. RestoreForm reads a form's place, size and
 * state into the shared Params object and applies them. RecordForm fills the same Params from the
 * form and writes it back, so a Record after a Restore keeps the last stored place when the
 * current bounds are off-screen. Restore and Record add the tree list and layout control layouts.
 * ReadLite and WriteLite store a ParamField list, and RecordPosition and GetPosition store one
 * integer per control.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Converter2010.Presenter;
using DevExpress.XtraLayout;
using DevExpress.XtraTreeList;

namespace Converter2010 {

    /// <summary>
    /// параметры сохранения окна
    /// </summary>
    public class AppConfig {
        /// <summary>
        /// XmlSerializer writes and reads it through its public read-write properties; one instance
        /// lives in Params and each Read replaces it.
        /// </summary>
        [Serializable]
        public class WindowConfigParams {
            /// <summary>
            /// позиция окна
            /// </summary>
            public System.Drawing.Point Location { get; set; }
            /// <summary>
            /// размер окна
            /// </summary>
            public System.Drawing.Size Size { get; set; }
            /// <summary>
            /// состояние окна
            /// </summary>
            public FormWindowState WindowState { get; set; }
            /// <summary>
            /// интервал автосохранения
            /// </summary>
            public int BackupInterval { get; set; }
        }

        /// <summary>
        /// Holds the single integer that RecordPosition writes and GetPosition reads back.
        /// </summary>
        [Serializable]
        public class PositionParams {
            /// <summary>
            /// текущая позиция
            /// </summary>
            public int Position { get; set; }
        }

        //интервал автосохранения
        public int backupInterval {
            // Reads from Params, so it is 0 until RestoreForm has loaded a file holding a value or
            // RecordForm has stored one.
            get {
                return Params.BackupInterval;
            }
        }

        /// <summary>
        /// Shared by Read, Write, RestoreForm, RecordForm and RecordWindowPosition. Read replaces
        /// the whole object, and off-screen bounds leave Location and Size untouched, so the last
        /// good values are written again.
        /// </summary>
        private WindowConfigParams Params = new WindowConfigParams();
        /// <summary>
        /// Reused by RecordPosition and GetPosition; GetPosition replaces it with the object it
        /// reads.
        /// </summary>
        private PositionParams Position = new PositionParams();

        #region ------------- Получение имени XML-файла

        private string GetFileName(string fname) {
            string path = Application.LocalUserAppDataPath;
            string VERSION = @"\" + Application.ProductVersion;
            int idx = path.LastIndexOf(VERSION);
            if(idx != -1)
                path = path.Remove(idx, VERSION.Length);
            return path + @"\" + fname;
        }

        #endregion ----------- Получение имени XML-файла
        
        #region ------------ Чтение и запись окна приложения

        /// <summary>
        /// запись параметров окна в файл
        /// </summary>
        private void Write(Form form, string filename) {
            var x = new XmlSerializer(typeof(WindowConfigParams));
            // XmlTextWriter creates or overwrites the file with UTF-8 encoding.
            XmlWriter xw = new XmlTextWriter(filename, System.Text.Encoding.UTF8);
            x.Serialize(xw, Params);
            xw.Close();
        }

        public List<ParamField> ReadLite(string fileName = "") {
            // An empty name selects fieldsParams.xml in the settings folder; a missing file gives
            // null rather than an exception.
            if(fileName == "") fileName = GetFileName("fieldsParams.xml");
            if(!File.Exists(fileName)) return null;
            try {
                // Fragment conformance relaxes the document-level checks, and whitespace and
                // comments are skipped before the serializer reads.
                var setting = new XmlReaderSettings {
                    ConformanceLevel = ConformanceLevel.Fragment,
                    IgnoreWhitespace = true,
                    IgnoreComments = true
                };
                using(XmlReader reader = XmlReader.Create(fileName, setting)) {
                    var x = new XmlSerializer(typeof(List<ParamField>));
                    return x.Deserialize(reader) as List<ParamField>;
                }
            }
            catch(Exception) { 
                return null; //если не удалось, то вернём null
            }
        }
        public void WriteLite(List<ParamField> allParams, string fileName = "") {

            // Every error is swallowed, so the caller gets no sign that the list was not stored.
            try {
                if(fileName == "")
                    fileName = GetFileName("fieldsParams.xml");

                var x = new XmlSerializer(typeof(List<ParamField>));
                using(XmlWriter xw = new XmlTextWriter(fileName, System.Text.Encoding.UTF8))
                    x.Serialize(xw, allParams);
            }
            catch {
            }
        }

        //чтение параметров окна из файла
        private void Read(Form form, string filename) {
            var setting = new XmlReaderSettings {
                ConformanceLevel = ConformanceLevel.Fragment,
                IgnoreWhitespace = true,
                IgnoreComments = true
            };
            using(XmlReader reader = XmlReader.Create(filename, setting)) {
                var x = new XmlSerializer(typeof(WindowConfigParams));
                // Replaces Params as a whole, so BackupInterval and the other values come only
                // from the file.
                Params = x.Deserialize(reader) as WindowConfigParams;
            }
        }

        public void Restore(Form form, TreeList treeList, LayoutControl layoutControl) {
            // The main form uses the fixed name conv2010.xml, not a name built from form.Name.
            RestoreForm(form, "conv2010.xml");
            
            string filename = GetFileName(treeList.Name + ".xml");
            if(File.Exists(filename)) {
                treeList.RestoreLayoutFromXml(filename);
            }
            // Cleared after the layout is loaded, so the tree list starts with an empty
            // find-filter text even if the stored layout held one.
            treeList.FindFilterText = "";

            filename = GetFileName(layoutControl.Name + ".xml");
            if(File.Exists(filename)) { 
                // -1 means no usable version: the property was absent or reading it failed.
                int savedVersion = -1;

                try {
                    savedVersion = GetSavedLayoutVersion(filename);
                }
                catch(Exception e) {
                    // A bad version value is reported to the user, and the layout is then skipped
                    // because savedVersion stays -1.
                    ApplicationErrorHandler.HandleError(e);
                }

                int currentVersion = Convert.ToInt32(layoutControl.LayoutVersion);
                // Example: saved version 3 with current 3 restores the file; current 4 skips it,
                // so the control keeps its designed layout until Record writes a new file.
                if(savedVersion != -1 && currentVersion <= savedVersion) {
                    layoutControl.RestoreLayoutFromXml(filename);
                }
            }

        }

        public void RestoreForm(Form form, string filename = "") {
            if( string.IsNullOrEmpty(filename) )
                filename = GetFileName(form.Name + ".xml");
            else
                filename = GetFileName(filename);

            // Without a file the form keeps its own designed bounds and state.
            if(File.Exists(filename)) {
                Read(form, filename);
                // Place and size are applied only when both corners fall on some screen; otherwise
                // only the window state is taken, so the form stays where it was designed to open.
                if(IsOnScreen(Params.Location, Params.Size)) {
                    form.Location = Params.Location;
                    form.Size = Params.Size;
                    form.WindowState = Params.WindowState;
                }
                else {
                    form.WindowState = Params.WindowState;
                }
            }
        }

        private int GetSavedLayoutVersion(string setupfilename) {
            int savedVersion = -1;
            var xmlFile = new System.Xml.XmlDocument();
            // With no resolver, Load fetches no external DTD or entity that the file refers to.
            xmlFile.XmlResolver = null;
            xmlFile.Load(setupfilename);
            // Without this property the method returns -1 and Restore skips the layout.
            System.Xml.XmlNode prop = xmlFile.SelectSingleNode("/XtraSerializer/property[@name='#LayoutVersion']");
            if(prop != null) {
                try {
                    savedVersion = Convert.ToInt32(prop.InnerText);
                }
                catch {
                    // A non-numeric value becomes an exception with a message for the user, which
                    // Restore passes to ApplicationErrorHandler.
                    const string VALUECONVERTED = "Ошибка при чтении файла параметров окна программы.\nПараметры окна установлены по умолчанию";
                    throw new Exception(VALUECONVERTED);
                }
            }
            return savedVersion;
        }

        public void Record(Form form, TreeList treeList, LayoutControl layoutControl, int backupInterval) {
            // Writes the same conv2010.xml that Restore reads, then overwrites both control layout
            // files on every call.
            RecordForm(form, "conv2010.xml", backupInterval);

            string filename = GetFileName(treeList.Name + ".xml");
            treeList.SaveLayoutToXml(filename);

            filename = GetFileName(layoutControl.Name + ".xml");
            layoutControl.SaveLayoutToXml(filename);
        }

        public void RecordForm(Form form, string filename = "", int backupInterval = 0) {
            if(string.IsNullOrEmpty(filename))
                filename = GetFileName(form.Name + ".xml");
            else
                filename = GetFileName(filename);

            // A maximized form stores RestoreBounds, its normal-state bounds. A minimized form
            // returns here, so nothing is written and the previous file stays.
            switch(form.WindowState) {
                case FormWindowState.Maximized:
                    RecordWindowPosition(form.RestoreBounds);
                    break;
                case FormWindowState.Normal:
                    RecordWindowPosition(form.Bounds);
                    break;
                default:
                    return;
            }

            // Only Maximized or Normal reaches this line.
            Params.WindowState = form.WindowState;
            Params.BackupInterval = backupInterval;
            
            Write(form, filename);
        }

        private void RecordWindowPosition(System.Drawing.Rectangle bounds) {
            // Off-screen bounds leave Location and Size as they were, so the file keeps the last
            // on-screen values.
            bool onScreen = IsOnScreen(bounds.Location, bounds.Size);
            if(onScreen) {
                Params.Location = bounds.Location;
                Params.Size = bounds.Size;
            }
        }

        //попадает ли форма в рабочую область
        private bool IsOnScreen(System.Drawing.Point location, System.Drawing.Size size) {
            // Tests the top-left corner and the corner at location plus size; the two may lie on
            // different screens.
            if(!IsOnScreen(location))
                return false;
            var pointToDown = location + size;
            if(!IsOnScreen(pointToDown))
                return false;
            return true;
        }

        //принадлежит ли точка каким либо границам рабочей области
        private bool IsOnScreen(System.Drawing.Point location) {
            foreach(Screen screen in Screen.AllScreens) {
                    System.Drawing.Rectangle rectangle = screen.WorkingArea;
                    System.Drawing.Rectangle area = new System.Drawing.Rectangle(rectangle.Location, screen.WorkingArea.Size);
                    // Contains excludes the right and bottom edges, so the area grows one pixel on
                    // each side. Example: a 1920×1040 area at 0,0 becomes -1,-1 with size
                    // 1922×1042, and a form filling it exactly has its corner 1920,1040 counted as
                    // inside.
                    area.Inflate(1, 1);
                    if(area.Contains(location))
                        return true;
            }
            return false;
        }

        #endregion ---------- Чтение и запись окна приложения
        
        /// <summary>
        /// Writes one integer to the file named after the control, or to the given name; a
        /// non-Control with no name writes nothing.
        /// </summary>
        public void RecordPosition(int position, object control, string filename = "") {
            if(string.IsNullOrEmpty(filename)) {
                var c = control as Control;
                if(c != null)
                    filename = GetFileName(c.Name + ".xml");
                else
                    return;
            }
            else
                filename = GetFileName(filename);

            Position.Position = position;
            var x = new XmlSerializer(typeof(PositionParams));
            XmlWriter xw = new XmlTextWriter(filename, System.Text.Encoding.UTF8);
            x.Serialize(xw, Position);
            xw.Close();
        }

        /// <summary>
        /// Returns -1 when no file name can be built or the file does not exist; otherwise returns
        /// the stored integer, which Position then also holds.
        /// </summary>
        public int GetPosition(object control, string filename = "") {
            if(string.IsNullOrEmpty(filename)) {
                var c = control as Control;
                if(c != null)
                    filename = GetFileName(c.Name + ".xml");
                else
                    return -1;
            }
            else
                filename = GetFileName(filename);

            if(File.Exists(filename)) {
                var setting = new XmlReaderSettings {
                    ConformanceLevel = ConformanceLevel.Fragment,
                    IgnoreWhitespace = true,
                    IgnoreComments = true
                };
                using(XmlReader reader = XmlReader.Create(filename, setting)) {
                    var x = new XmlSerializer(typeof(PositionParams));
                    Position = x.Deserialize(reader) as PositionParams;
                }
                return Position.Position;
            }
            return -1;
        }
    }
}
