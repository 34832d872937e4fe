// Stand-in for the DevExpress WinForms controls (v14.1), which cannot be had here; built on Mono's own Windows Forms.
// DevExpress.XtraEditors.Drawing: painting an editor button outside an editor (used for grid header buttons).
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Drawing
{
    public class EditorButtonObjectInfoArgs : ObjectInfoArgs
    {
        public EditorButtonObjectInfoArgs(EditorButton button, AppearanceObject appearance)
        {
            Button = button;
            Appearance = appearance;
        }

        public EditorButton Button { get; private set; }
        public AppearanceObject Appearance { get; private set; }
    }

    public class EditorButtonPainter : ObjectPainter
    {
        public EditorButtonPainter(ObjectPainter buttonPainter)
        {
        }

        public override void DrawObject(ObjectInfoArgs e)
        {
            var args = e as EditorButtonObjectInfoArgs;
            if (args == null || args.Cache == null) return;
            ButtonState state = ButtonState.Flat;
            if ((e.State & ObjectState.Pressed) != 0) state = ButtonState.Pushed;
            else if ((e.State & ObjectState.Hot) != 0) state = ButtonState.Normal;
            EditorButton.Draw(args.Cache.Graphics, e.Bounds, args.Button, state);
        }
    }
}
