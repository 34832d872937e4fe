// Stand-in for the DevExpress WinForms controls (v14.1), which cannot be had here; built on Mono's own Windows Forms.
// DevExpress.Skins and DevExpress.LookAndFeel: there are no skins here; painters draw plain Windows Forms buttons.
using DevExpress.LookAndFeel;
using DevExpress.Utils.Drawing;

namespace DevExpress.Skins
{
    public class SkinButtonObjectPainter : ObjectPainter
    {
        public SkinButtonObjectPainter(UserLookAndFeel lookAndFeel)
        {
        }
    }
}

namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        private static readonly UserLookAndFeel _default = new UserLookAndFeel();

        public static UserLookAndFeel Default { get { return _default; } }

        public UserLookAndFeel ActiveLookAndFeel { get { return this; } }
    }
}
