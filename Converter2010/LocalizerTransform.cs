/*
 * Replaces the XtraMessageBox Yes, No and Cancel captions with Russian texts meaning "Transfer
 * SELECTED", "Transfer ALL" and "Cancel", passing every other string to the base localizer.
 */
using DevExpress.XtraEditors.Controls;

namespace Converter2010
{
    public class LocalizerTransform : Localizer
    {
        public override string GetLocalizedString(StringId id)
        {
            switch (id)
            {
                case StringId.XtraMessageBoxYesButtonText:
                    return @"Перенести ВЫДЕЛЕННОЕ";
                case StringId.XtraMessageBoxNoButtonText:
                    return @"Перенести ВСЁ";
                case StringId.XtraMessageBoxCancelButtonText:
                    return @"Отмена";
                default:
                    return base.GetLocalizedString(id);
            }
        }
    }
}
