#pragma warning disable 1591

namespace PPDFORMLib
{
    using System.Runtime.InteropServices;
    using System;
    
    
    /// <summary>
    /// Every delegate here is marked ComVisible(false), so none of these handler types is exposed
    /// back to COM. FieldType arrives as a 32-bit integer whose meaning the component defines.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ITDFormEvents_StatusLineEventHandler([System.Runtime.InteropServices.In()] int FieldType);
    
    /// <summary>
    /// The handler receives ParamName and must assign Path before returning, as C# requires for out
    /// parameters. That string goes back to the component as a BSTR, so a handler with nothing to
    /// offer still has to set it, for example to null.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ITDFormEvents_OnProcessPathEventHandler(
                [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string ParamName, 
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] out string Path);
    
    /// <summary>
    /// Takes no arguments and returns nothing, so the component gets no data back from this
    /// handler.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ITDFormEvents_RefBookEventHandler();
    
    /// <summary>
    /// Shaped like the path handler, but Path is an object marshalled as a VARIANT. The handler can
    /// therefore hand back any value a VARIANT can carry, such as a string, a number or an array.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ITDFormEvents_OnRefBookDBEventHandler(
                [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string ParamName, 
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object Path);
    
    /// <summary>
    /// vReserved is passed by value as a VARIANT. It has no In attribute, but a by-value argument
    /// still flows only into the handler.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ITDFormEvents_OnSynchronizeEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vReserved);
    
    /// <summary>
    /// Two outputs go back together: pResult as a 32-bit integer and pValueArray as a VARIANT. Both
    /// must be assigned before the handler returns. Name has no In attribute, but as a by-value
    /// string it still flows only inward.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ITDFormEvents_DoRefBookEventHandler(
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, 
                out int pResult, 
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pValueArray);
    
    /// <summary>
    /// All three arguments are inbound: two BSTR names and PrintCopy as a 32-bit integer. The
    /// handler can read them but cannot change them for the component.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ITDFormEvents_OnPrintEventHandler(
                [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string PrinterName, 
                [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string SheetName, 
                [System.Runtime.InteropServices.In()] int PrintCopy);
    
    /// <summary>
    /// dataObject arrives as a VARIANT. A COM interface pointer inside it surfaces as a runtime
    /// callable wrapper object, and an empty VARIANT surfaces as null.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ITDFormEvents_OnConverterDropEventHandler(
                [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Path, 
                [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object dataObject);
    
    /// <summary>
    /// InterfaceIsIDispatch means callers reach these methods through IDispatch::Invoke by DispId,
    /// not by vtable slot. So the DispIds, not the declaration order, must match the component's
    /// numbering. The GUID identifies the interface to COM and must stay exactly as written.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.GuidAttribute("18B475AF-A3AE-4AC2-BC2A-44B878EBA51A")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface _ITDFormEvents
    {
        
        /// <summary>
        /// Each DispId decides which method an incoming Invoke call lands on. Changing one reroutes
        /// that event to another method or leaves it unmatched.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        void StatusLine([System.Runtime.InteropServices.InAttribute()] int FieldType);
        
        /// <summary>
        /// Path is an out BSTR, so the value the implementation writes is what the component reads
        /// back after the call.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        void OnProcessPath(
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.InAttribute()] string ParamName, 
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] out string Path);
        
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        void RefBook();
        
        /// <summary>
        /// Same in and out shape as OnProcessPath, except the result travels as a VARIANT rather
        /// than a BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        void OnRefBookDB(
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.InAttribute()] string ParamName, 
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] out object Path);
        
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        void OnSynchronize([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object vReserved);
        
        /// <summary>
        /// This is the only event with two outputs, and both are written back to the component when
        /// the call returns.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        void DoRefBook(
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, 
                        out int pResult, 
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pValueArray);
        
        /// <summary>
        /// Inbound only, mirroring the print delegate above.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        void OnPrint(
                        [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string PrinterName, 
                        [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string SheetName, 
                        [System.Runtime.InteropServices.In()] int PrintCopy);
        
        /// <summary>
        /// DispIds in this interface run from 1 through 8 in declaration order with no gaps.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        void OnConverterDrop(
                        [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Path, 
                        [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object dataObject);
    }
    
    /// <summary>
    /// ComImport with this GUID as the class ID lets `new TDFormClass()` ask COM to create the
    /// registered component. If the component is not registered, construction throws a
    /// COMException. ComSourceInterfaces names _ITDFormEvents as the interface the component's
    /// events come through. Its string is a list of type names, each ended by a null character,
    /// with one extra null closing the list. ClassInterfaceType.None means no class interface is
    /// generated for this type.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.ComSourceInterfaces("PPDFORMLib._ITDFormEvents\0\0")]
    [System.Runtime.InteropServices.Guid("3ACFDFCC-AE99-4669-AD92-F2386BF03B0F")]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class TDFormClass : ITDForm, TDForm, _ITDFormEvents_Event, ITDFormPrintStage, ITDFormDataSource
    {
        /// <summary>
        /// extern together with MethodImplOptions.InternalCall means there is no managed body; the
        /// runtime forwards the call to the COM object. All three arguments go as VARIANTs, so each
        /// can be any COM-compatible type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(3)]
        public virtual extern void AddMaster([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object pRs, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object KeyField, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object KeyValue);
        
        /// <summary>
        /// The first three arguments use the same VARIANT marshalling as AddMaster. OneToOne is a
        /// plain 32-bit integer rather than a bool, so callers pass a number that the component
        /// interprets.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(4)]
        public virtual extern void AddDetail([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object TableName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Rs, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object KeyField, int OneToOne);
        
        /// <summary>
        /// Takes no arguments. A failure HRESULT from the component comes back as a COMException
        /// rather than as a return value, and the same holds for every member of both classes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(6)]
        public virtual extern void Connect();
        
        /// <summary>
        /// Disconnect carries DispId 15 although it is declared between DispIds 6 and 8.
        /// Declaration order on this class does not set the numbering.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(15)]
        public virtual extern void Disconnect();
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(8)]
        public virtual extern void Refresh();
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(9)]
        public virtual extern void UpdateRecord();
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(10)]
        public virtual extern void Auto();
        
        /// <summary>
        /// NoDialog is a bool, which COM interop passes as a VARIANT_BOOL by default. The same
        /// holds for the other bool parameters on this class.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(12)]
        public virtual extern void PrintDoc(bool NoDialog);
        
        /// <summary>
        /// ForDefaultPage is the only argument, passed inbound as a VARIANT_BOOL.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(13)]
        public virtual extern void PageProperty(bool ForDefaultPage);
        
        /// <summary>
        /// FilePath carries In and BStr, so the string is copied into a BSTR for the call and
        /// nothing is copied back.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(16)]
        public virtual extern void SetTemplate([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In()] string FilePath);
        
        /// <summary>
        /// Takes two BSTR names plus DsMap as a VARIANT, all inbound only. DsMap can hold any type
        /// a VARIANT carries.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(17)]
        public virtual extern void AddSheet([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In()] string TName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In()] string DocName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] [System.Runtime.InteropServices.In()] object DsMap);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(18)]
        public virtual extern void Clear();
        
        /// <summary>
        /// Takes the same kind of inbound BSTR path as SetTemplate.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(22)]
        public virtual extern void DataLoadFile([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In()] string FilePath);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(24)]
        public virtual extern void DoRef();
        
        /// <summary>
        /// Returns a 32-bit integer straight from the component. The managed side does not
        /// interpret that value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(25)]
        public virtual extern int QueryDisconnect();
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(26)]
        public virtual extern void AutoAll();
        
        /// <summary>
        /// Xml is an inbound VARIANT, so the caller can pass any type COM can wrap in one, for
        /// example a string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(27)]
        public virtual extern void DataLoadXml([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] [System.Runtime.InteropServices.In()] object Xml);
        
        /// <summary>
        /// The component's BSTR result is converted to a managed string and then freed by the
        /// runtime. A null BSTR comes back as null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(28)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string DataSaveXml();
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(29)]
        public virtual extern void DoConfigDlg();
        
        /// <summary>
        /// DocType goes as a BSTR and DocID as a VARIANT, so the identifier may be a number, a
        /// string or another COM-compatible value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(30)]
        public virtual extern void AddDocument([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In()] string DocType, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] [System.Runtime.InteropServices.In()] object DocID);
        
        /// <summary>
        /// ActionName is the only input, passed as an inbound BSTR.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(31)]
        public virtual extern void DoAction([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In()] string ActionName);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(33)]
        public virtual extern void CommitEdit();
        
        /// <summary>
        /// Unlike DataSaveXml, the XML comes back through an out BSTR parameter rather than as the
        /// return value. AsUTF16 is sent to the component as a VARIANT_BOOL.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(34)]
        public virtual extern void DataSaveXmlEx([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] out string pXml, bool AsUTF16);
        
        /// <summary>
        /// FileName is an inbound BSTR, and nothing is returned to the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(35)]
        public virtual extern void SaveAsPicture([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In()] string FileName);
        
        /// <summary>
        /// FileName and AsUTF16 are both inbound. The flag has the same type and name as the one
        /// DataSaveXmlEx takes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(38)]
        public virtual extern void DataSaveFile([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In()] string FileName, [System.Runtime.InteropServices.In()] bool AsUTF16);
        
        /// <summary>
        /// CmdID and the returned state are plain 32-bit integers whose meanings the component
        /// defines.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(39)]
        public virtual extern int GetCommandState([System.Runtime.InteropServices.In()] int CmdID);
        
        /// <summary>
        /// PanelID is passed as a 32-bit integer and Visible as a VARIANT_BOOL, both inbound.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(40)]
        public virtual extern void SetToolbarVisible([System.Runtime.InteropServices.In()] int PanelID, [System.Runtime.InteropServices.In()] bool Visible);
        
        /// <summary>
        /// From here to the end of the class, members carry no DispId attribute, unlike those
        /// above. The last six have the same names and signatures as the members of
        /// TDFormDataSourceClass.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int MaxPrintStageForDocument();
        
        /// <summary>
        /// CommitStage, MergeAllStages and DeleteLastStage take no arguments and return nothing, so
        /// any effect they have stays inside the component.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CommitStage();
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MergeAllStages();
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DeleteLastStage();
        
        /// <summary>
        /// pVal is an inbound VARIANT, so a value of any COM-compatible type can be written under
        /// FieldName.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetFieldValue([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string FieldName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] [System.Runtime.InteropServices.In()] object pVal);
        
        /// <summary>
        /// The result is a VARIANT unpacked into an object. Callers cast it according to what the
        /// field holds, for example to string or int.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        public virtual extern object GetFieldValue([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string FieldName);
        
        /// <summary>
        /// AddTableRecord and DeleteTableRecord take no arguments, so they act on whatever position
        /// the component currently holds.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void AddTableRecord();
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DeleteTableRecord();
        
        /// <summary>
        /// Position is a plain 32-bit integer, handed to the component unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Move(int Position);
        
        /// <summary>
        /// The returned interface pointer is wrapped as an ITDFormDataSource. The table object
        /// therefore answers the same field, record and Move calls, and its own Table call can
        /// reach further named tables.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern ITDFormDataSource Table([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name);
    }
    
    /// <summary>
    /// This second imported coclass is created by its own class ID and exposes only the data-source
    /// members. Unlike TDFormClass it names no source interface, so this declaration gives it no
    /// events.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.GuidAttribute("32A3448D-9BFD-4E99-A58F-0D04C7D055CD")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    public class TDFormDataSourceClass : ITDFormDataSource, TDFormDataSource
    {
        /// <summary>
        /// DispIds on this class are 1 to 4, 6 and 7, and no member here has DispId 5. Each number
        /// must match the one the component assigns.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1)]
        public virtual extern void SetFieldValue([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string FieldName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] [System.Runtime.InteropServices.In()] object pVal);
        /// <summary>
        /// The VARIANT result is returned as an object, exactly as in TDFormClass.GetFieldValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(2)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        public virtual extern object GetFieldValue([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string FieldName);
        /// <summary>
        /// Takes no arguments and returns nothing, like its twin on TDFormClass.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(3)]
        public virtual extern void AddTableRecord();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(4)]
        public virtual extern void DeleteTableRecord();
        /// <summary>
        /// Position goes to the component as a 32-bit integer with no managed checking of its
        /// range.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(6)]
        public virtual extern void Move(int Position);
        /// <summary>
        /// Returns another ITDFormDataSource wrapper, so a caller can walk from one named table to
        /// the next with the same calls.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(7)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern ITDFormDataSource Table([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name);
    }
}

#pragma warning restore 1591
