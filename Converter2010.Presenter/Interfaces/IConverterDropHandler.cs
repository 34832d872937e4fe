/*
 * Receives drops and double-clicks of data fields onto an output document, and reports whether a
 * data field is already bound in that document.
 */
using Converter2010.Core;

namespace Converter2010.Presenter.Interfaces
{
    public interface IConverterDropHandler
    {
        void OnConverterDrop(string path, object dataObject, IDstDocument dstDoc);
        void OnConverterDblClick(string DataField, IDstDocument dstDoc);    

        bool IsFieldBinded(string DataField, IDstDocument dstDoc);
    }
}
