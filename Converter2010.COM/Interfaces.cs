/*
 * Declares two COM contracts: IApplication, visible to COM clients, whose overloads take a parent
 * window handle and either return the transform result as a string or write it to a module; and an
 * import of the standard IUnknown-based class factory, used to create objects and to keep the
 * server loaded.
 */
using System;
using System.Runtime.InteropServices;

namespace Converter2010.COM
{
    /// <summary>
    /// COM clients bind to this interface by this identifier, so it must stay fixed.
    /// </summary>
    [Guid("E643225D-71DC-4aac-9C21-81F1462662DC")]
    [ComVisible(true)]
    public interface IApplication
    {
        /// <summary>
        /// Window handles are passed as Int64 so that they fit in both 32-bit and 64-bit processes.
        /// </summary>
        string DoTransformToString(Int64 parentHwnd, string cookie);
        string DoTransformToString(Int64 parentHwnd, string cookie, string[] excelFileNames);
        void DoTransformToModule(Int64 parentHwnd, string cookie);
        void DoTransformToModuleEx(Int64 parentHwnd, string coolie,
            bool toExistentDocument, bool upperCaseForAllFields, bool everyDocumentIntoOwnPackage);
        //автоматическое формирование письма, без необходимости интерактивно подбирать таблицы
        void DoTransformToModule(Int64 parentHwnd, string TransformFileName, string[,] excelFileNames, bool ShowDialogIfSheetOrFileNotFound);

        //Автоматическое формирование битого письма. без вывода диалога
        string DoTransformToStringWithoutSelectionDlg(Int64 parentHwnd, string TransformFileName, string excelFileName);

        //Автоматическое формирование письма, без вывода диалога
        void DoTransformToModuleWithoutSelectionDlg(Int64 parentHwnd, string TransformFileName, string excelFileName);


    }


    [ComImport, ComVisible(false), Guid("00000001-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IClassFactory
    {
        /// <summary>
        /// The new object's interface pointer for riid comes back as a raw pointer in ppvObject,
        /// and pUnkOuter is used for aggregation.
        /// </summary>
        void CreateInstance(IntPtr pUnkOuter, ref Guid riid, out IntPtr ppvObject);
        /// <summary>
        /// Passing true keeps the server loaded, and passing false releases that lock.
        /// </summary>
        void LockServer(bool fLock);
    }
}
