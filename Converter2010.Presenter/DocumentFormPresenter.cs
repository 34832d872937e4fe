using System;
using System.IO;
using Converter2010.Core;
using Converter2010.Presenter.Interfaces;

namespace Converter2010.Presenter
{
    /// <summary>
    /// Shows a destination document's form (the form file) and binds its fields through the drop
    /// handler: Excel data dropped on a field, a double-click for a computed field. The form can
    /// unbind its current field and preview the data a transfer of the scheme writes into it.
    /// </summary>
    public class DocumentFormPresenter
    {
        private readonly IDocumentForm _form;
        private readonly IConverterDropHandler _dropHandler;
        private readonly Transformation _transformation;

        public DocumentFormPresenter(IDocumentForm form, string ppdFileName, IConverterDropHandler dropHandler,
            IDstDocument dstDocument, Transformation transformation)
        {
            _form = form;
            _dropHandler = dropHandler;
            _transformation = transformation;

            View.PpdFileName = ppdFileName;
            View.DstDocument = dstDocument;
            View.PpdFormBinder = dropHandler;
            View.LoadDocumentForm();
            View.DocViewFieldChanged += (sender, e) => UpdateUnbindButton();
            View.UnbindField += View_UnbindField;
            View.PreviewData += View_PreviewData;
            UpdateUnbindButton();
        }

        private IDocumentView View
        {
            get { return _form.DocumentView; }
        }

        private void UpdateUnbindButton()
        {
            _form.SetBtnUnbindEnable(_dropHandler.IsFieldBinded(View.CurrentField, View.DstDocument));
        }

        private void View_UnbindField(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(View.CurrentField))
                return;

            IRule rule = _transformation.FindRuleByElement(View.DstDocument.GetElementByDataField(View.CurrentField), _transformation.Childs);
            if (rule != null)
                rule.Unbind();
            UpdateUnbindButton();
        }

        /// <summary>
        /// Transfers the scheme into this document only and shows the result on the form.
        /// </summary>
        private void View_PreviewData(object sender, EventArgs e)
        {
            var properties = new TransformationProperties();
            properties.DocumentFilter.Add(View.DstDocument);
            string fileName = Path.Combine(Path.GetTempPath(), "conv2010preview.xml");
            File.WriteAllText(fileName, _transformation.DoTransferToString(properties));
            View.PreviewDocument = fileName;
        }
    }
}
