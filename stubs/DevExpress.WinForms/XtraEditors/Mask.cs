// Stand-in for the DevExpress WinForms controls (v14.1), which cannot be had here; built on Mono's own Windows Forms.
// DevExpress.XtraEditors.Mask: input masks of text editors (only regular-expression masks are enforced).
namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None, RegEx }

    public enum AutoCompleteType { Default }

    public class MaskProperties
    {
        public string EditMask { get; set; }
        public MaskType MaskType { get; set; }
        public AutoCompleteType AutoComplete { get; set; }

        /// <summary>True when the text fits the mask; a text that is empty or has no mask always fits.</summary>
        internal bool Accepts(string text)
        {
            if (MaskType != MaskType.RegEx || string.IsNullOrEmpty(EditMask) || string.IsNullOrEmpty(text)) return true;
            return System.Text.RegularExpressions.Regex.IsMatch(text, "^(?:" + EditMask + ")$");
        }
    }
}
