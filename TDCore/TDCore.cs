/*
 * Declares COM interop bindings: coclass wrappers marked ComImport, and two sealed sink classes
 * that receive events coming back from the COM side. The wrappers have no managed bodies. Each
 * extern InternalCall method is carried by the runtime to the underlying COM object, with
 * arguments converted as the MarshalAs attributes say: Struct becomes VARIANT, BStr becomes BSTR,
 * and VariantBool becomes VARIANT_BOOL. Calls to the sinks flow the other way. The COM side
 * invokes a sink's interface method, and the sink forwards it to whichever public delegate field
 * is set. When no delegate is set, the sink returns null or leaves the by-reference argument
 * untouched.
 */
namespace TDCore {
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

/// <summary>
/// FHidden hides this type from type-library browsers. ClassInterfaceType.None means COM reaches it
/// only through the _IFormPackageEvents interface it implements.
/// </summary>
[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
public sealed class _IFormPackageEvents_SinkHelper : _IFormPackageEvents {
	/// <summary>
	/// Each delegate field is public and starts null, and null means no handler. Assigning or
	/// replacing a field changes which code the next incoming event reaches, with no locking.
	/// </summary>
	public _IFormPackageEvents_OnShowDocEventHandler m_OnShowDocDelegate;
	public _IFormPackageEvents_OnSelectDocumentEventHandler m_OnSelectDocumentDelegate;
	public _IFormPackageEvents_OnCreateDocumentEventHandler m_OnCreateDocumentDelegate;
	public _IFormPackageEvents_OnTransformDocumentEventHandler m_OnTransformDocumentDelegate;
	/// <summary>
	/// Set to zero by the constructor. No member of this class reads or changes it afterwards, so
	/// any connection cookie stored here is owned by the code that creates the sink.
	/// </summary>
	public int m_dwCookie;
	/// <summary>
	/// Forwards both arguments unchanged to the handler. With no handler the event is silently
	/// dropped.
	/// </summary>
	public void OnShowDoc(object a, int b) {
		if ((this.m_OnShowDocDelegate != null)) {
			this.m_OnShowDocDelegate(a, b);
			return;
		}
	}
	/// <summary>
	/// Returns the handler's string to the COM caller. With no handler it returns null, which
	/// reaches COM as a null BSTR rather than an empty string.
	/// </summary>
	public string OnSelectDocument(string a) {
		if ((this.m_OnSelectDocumentDelegate != null)) {
			return this.m_OnSelectDocumentDelegate(a);
		}
		return null;
	}
	/// <summary>
	/// Passes the handler's object back as the result. With no handler it returns null, which
	/// reaches COM as an empty VARIANT, so the caller cannot tell "no handler" from a handler that
	/// returned null.
	/// </summary>
	public object OnCreateDocument(object a, Document b) {
		if ((this.m_OnCreateDocumentDelegate != null)) {
			return this.m_OnCreateDocumentDelegate(a, b);
		}
		return null;
	}
	/// <summary>
	/// Same forwarding rule as OnCreateDocument: the handler's result, or null when none is set.
	/// </summary>
	public object OnTransformDocument(Document a, int b) {
		if ((this.m_OnTransformDocumentDelegate != null)) {
			return this.m_OnTransformDocumentDelegate(a, b);
		}
		return null;
	}
	/// <summary>
	/// The internal constructor limits creation of sinks to code in this assembly. Starting all
	/// handlers as null makes every event a no-op until one is assigned.
	/// </summary>
	internal _IFormPackageEvents_SinkHelper() {
		this.m_dwCookie = 0;
		m_OnShowDocDelegate = null;
		m_OnSelectDocumentDelegate = null;
		m_OnCreateDocumentDelegate = null;
		m_OnTransformDocumentDelegate = null;
	}
}

/// <summary>
/// Sink for _IPackageListEvents. It uses the same pattern as the form sink: each incoming call is
/// forwarded to a public delegate field when one is set.
/// </summary>
[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
public sealed class _IPackageListEvents_SinkHelper : _IPackageListEvents {
	/// <summary>
	/// Public and null by default. A null field turns the matching event into a no-op.
	/// </summary>
	public _IPackageListEvents_OnShowDocEventHandler m_OnShowDocDelegate;
	public _IPackageListEvents_OnQueryPathEventHandler m_OnQueryPathDelegate;
	/// <summary>
	/// Initialised to zero in the constructor and otherwise untouched by this class.
	/// </summary>
	public int m_dwCookie;
	public void OnShowDoc(object a, int b) {
		if ((this.m_OnShowDocDelegate != null)) {
			this.m_OnShowDocDelegate(a, b);
			return;
		}
	}
	/// <summary>
	/// b arrives by reference from COM. With no handler, b keeps the caller's value, for example
	/// "abc" stays "abc". With a handler, the value written by the handler replaces it.
	/// </summary>
	public void OnQueryPath(string a, ref string b) {
		if ((this.m_OnQueryPathDelegate != null)) {
			// Passing b as out means the handler cannot read the incoming value and must assign b
			// before returning. Whatever it assigns goes straight back to the COM caller.
			this.m_OnQueryPathDelegate(a, out b);
			return;
		}
	}
	/// <summary>
	/// Only code in this assembly can create the sink, and both handlers start null.
	/// </summary>
	internal _IPackageListEvents_SinkHelper() {
		this.m_dwCookie = 0;
		m_OnShowDocDelegate = null;
		m_OnQueryPathDelegate = null;
	}
}

/// <summary>
/// Wrapper for a creatable COM class; FCanCreate allows new instances to be created. Every member
/// is extern and resolved by the runtime against the COM object with this class GUID.
/// </summary>
[System.Runtime.InteropServices.ComImportAttribute()]
[System.Runtime.InteropServices.GuidAttribute("6E9E97C1-2F01-48F4-BD08-D85F71E08AE7")]
[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
public class PriledorTdOptionsClass : IPriledorTdOptions, PriledorTdOptions {
	/// <summary>
	/// Dispatch ID 1. It takes no arguments and returns nothing, so any effect of the refresh is
	/// visible only through later calls such as get_Path or GetOption.
	/// </summary>
	[System.Runtime.InteropServices.DispIdAttribute(1)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
	public virtual extern void Refresh();
	
	/// <summary>
	/// A property getter exposed as a method. PathNumber is sent as a 32-bit integer and the result
	/// comes back as a VARIANT unwrapped to object, so callers must cast it themselves.
	/// </summary>
	[System.Runtime.InteropServices.DispIdAttribute(3)]
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
	public virtual extern object get_Path([System.Runtime.InteropServices.InAttribute()] int PathNumber);
	
	/// <summary>
	/// The window handle is passed as a 32-bit int, and the COM method's int result is returned
	/// unchanged.
	/// </summary>
	[System.Runtime.InteropServices.DispIdAttribute(5)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
	public virtual extern int ShowWindow([System.Runtime.InteropServices.InAttribute()] int WindowHandle);
	
	/// <summary>
	/// OptionName is sent as a BSTR. The option value comes back as a VARIANT, so its managed type
	/// depends on what the COM side stores.
	/// </summary>
	[System.Runtime.InteropServices.DispIdAttribute(6)]
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
	public virtual extern object GetOption([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string OptionName);
	
	/// <summary>
	/// Both bool values cross as VARIANT_BOOL, where true is -1 and false is 0. The runtime
	/// converts them in both directions, so callers see an ordinary bool.
	/// </summary>
	[System.Runtime.InteropServices.DispIdAttribute(7)]
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
	public virtual extern bool ValidateConfig([System.Runtime.InteropServices.InAttribute()] int WindowHandle, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)] bool Verbose);
}

/// <summary>
/// Creatable COM class with one member, which hands a database object to the COM side.
/// </summary>
[System.Runtime.InteropServices.ComImportAttribute()]
[System.Runtime.InteropServices.GuidAttribute("D8CD765D-A87B-4442-A046-DC7A82C68B0B")]
[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
public class PriledorTransportCoreClass : IPriledorTransportCore, PriledorTransportCore {
	/// <summary>
	/// Database is wrapped in a VARIANT. Any managed object passed here must be something the
	/// marshaller can place in a VARIANT.
	/// </summary>
	[System.Runtime.InteropServices.DispIdAttribute(1)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
	public virtual extern void SetDatabase([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Database);
}

/// <summary>
/// Creatable COM class. Only one member is declared on this wrapper.
/// </summary>
[System.Runtime.InteropServices.ComImportAttribute()]
[System.Runtime.InteropServices.GuidAttribute("1D7C327A-906B-40C6-A866-DBF52A2C7EE6")]
[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
public class DocumentClass : IDocument, Document {
	/// <summary>
	/// The VARIANT_BOOL result is converted to a managed bool, so -1 reads as true and 0 reads as
	/// false.
	/// </summary>
	[System.Runtime.InteropServices.DispIdAttribute(16)]
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
	public virtual extern bool IsDocumentExists();
}

/// <summary>
/// Creatable COM class whose methods take a database, identifiers as VARIANTs, and parent window
/// handles as ints.
/// </summary>
[System.Runtime.InteropServices.ComImportAttribute()]
[System.Runtime.InteropServices.GuidAttribute("4936581C-D92E-4A7A-BF1D-208A4312538B")]
[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
public class DocumentFormClass : IDocumentForm, DocumentForm {
	/// <summary>
	/// The database and caption travel as VARIANTs and the project path as a BSTR. Because the
	/// signature takes the database, this call supplies the context that Open and New receive no
	/// other way.
	/// </summary>
	[System.Runtime.InteropServices.DispIdAttribute(1)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
	public virtual extern void Initialize([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Database, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string ProjectPath, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Caption);
	
	/// <summary>
	/// DocId is a VARIANT, so a number or a string can be passed without a separate overload.
	/// </summary>
	[System.Runtime.InteropServices.DispIdAttribute(2)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
	public virtual extern void Open([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object DocId);
	
	/// <summary>
	/// Takes the parent window handle as a 32-bit int and returns nothing to managed code.
	/// </summary>
	[System.Runtime.InteropServices.DispIdAttribute(3)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
	public virtual extern void DlgDoModal([System.Runtime.InteropServices.InAttribute()] int hWndParent);
	
	[System.Runtime.InteropServices.DispIdAttribute(4)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
	public virtual extern void New([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object TemplateId);
	
	/// <summary>
	/// Both arguments and the result are plain 32-bit ints. The meaning of the Options bits is
	/// defined on the COM side.
	/// </summary>
	[System.Runtime.InteropServices.DispIdAttribute(6)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
	public virtual extern int CreateFormWindow([System.Runtime.InteropServices.InAttribute()] int hWndParent, [System.Runtime.InteropServices.InAttribute()] int Options);
	
	/// <summary>
	/// DocArray travels as a single VARIANT. An array passed here is marshalled as a SAFEARRAY
	/// inside that VARIANT.
	/// </summary>
	[System.Runtime.InteropServices.DispIdAttribute(7)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
	public virtual extern void AddDocuments([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object DocArray);
}

/// <summary>
/// Creatable COM class. Several of its members take an Index as a VARIANT, so callers can pass a
/// number or a string key.
/// </summary>
[System.Runtime.InteropServices.ComImportAttribute()]
[System.Runtime.InteropServices.GuidAttribute("FECD29C3-2C3D-4955-9905-B1DDE3826D64")]
[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
public class DocumentsClass : IDocuments, Documents {
	/// <summary>
	/// Declares no InAttribute, unlike most methods here, but the arguments are still passed by
	/// value: a VARIANT database and a BSTR system path.
	/// </summary>
	[System.Runtime.InteropServices.DispIdAttribute(5)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
	public virtual extern void Initialize([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Database, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string SysPath);
	
	[System.Runtime.InteropServices.DispIdAttribute(3)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
	public virtual extern void Refresh();
	
	/// <summary>
	/// A property getter exposed as a method. The window handle and NewDocMode go in, and an int
	/// comes back.
	/// </summary>
	[System.Runtime.InteropServices.DispIdAttribute(4)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
	public virtual extern int get_SelectType([System.Runtime.InteropServices.In] int WindowHandle, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)] bool NewDocMode);
	
	/// <summary>
	/// Looks up by a BSTR name and returns an int. Any value the COM side uses to signal "not
	/// found" passes through unchanged.
	/// </summary>
	[System.Runtime.InteropServices.DispIdAttribute(6)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
	public virtual extern int get_ItemByProjectName([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string ProjectsName);
	
	/// <summary>
	/// The Interface marshalling makes the returned COM pointer usable as a managed Document. A
	/// null pointer from COM arrives as null.
	/// </summary>
	[System.Runtime.InteropServices.DispIdAttribute(8)]
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
	public virtual extern Document get_DocumentByData([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string DataFile);
	
	[System.Runtime.InteropServices.DispIdAttribute(9)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
	public virtual extern void UpdatePackageContentTypes();
	
	/// <summary>
	/// Index is a VARIANT, and the int result is returned exactly as the COM object reports it.
	/// </summary>
	[System.Runtime.InteropServices.DispIdAttribute(10)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
	public virtual extern int CreateCopy([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Index);
	
	/// <summary>
	/// The BSTR result is converted to a managed string.
	/// </summary>
	[System.Runtime.InteropServices.DispIdAttribute(12)]
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
	public virtual extern string get_ItemName([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Index);
	
	/// <summary>
	/// Takes no arguments. The registration it performs happens entirely inside the COM object and
	/// can be reversed with UnregisterInROT.
	/// </summary>
	[System.Runtime.InteropServices.DispIdAttribute(13)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
	public virtual extern void RegisterInROT();
	
	[System.Runtime.InteropServices.DispIdAttribute(14)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
	public virtual extern void UnregisterInROT();
	
	/// <summary>
	/// Same as get_SelectType with one extra VARIANT_BOOL flag. All three non-handle arguments are
	/// converted from bool to -1 or 0.
	/// </summary>
	[System.Runtime.InteropServices.DispIdAttribute(15)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
	public virtual extern int get_SelectTypeEx([System.Runtime.InteropServices.In] int WindowHandle, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)] bool NewDocMode, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)] bool AllowUserDoc);
	
	/// <summary>
	/// Extends CreateCopy with three BSTR strings. A null string is sent as a null BSTR.
	/// </summary>
	[System.Runtime.InteropServices.DispIdAttribute(16)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
	public virtual extern int CreateCopyEx([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Index, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Category, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Description);
	
	/// <summary>
	/// Index is a VARIANT, as in CreateCopy and get_ItemName, so the same key forms are accepted.
	/// </summary>
	[System.Runtime.InteropServices.DispIdAttribute(17)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
	public virtual extern void DeleteDocument([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Index);
}

/// <summary>
/// The source-interface string is terminated by a double null. It names the event interface the
/// runtime connects to when handlers are attached through _IFormPackageEvents_Event.
/// </summary>
[System.Runtime.InteropServices.ComSourceInterfacesAttribute("TDCore._IFormPackageEvents\0\0")]
[System.Runtime.InteropServices.ComImportAttribute()]
[System.Runtime.InteropServices.GuidAttribute("BA860AFF-7548-411F-A147-7E9FCB6A3EBB")]
[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
public class FormPackageClass : IFormPackage, FormPackage, _IFormPackageEvents_Event {
	/// <summary>
	/// Window handle as int; Package as a VARIANT.
	/// </summary>
	[System.Runtime.InteropServices.DispIdAttribute(1)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
	public virtual extern void ShowWindow([System.Runtime.InteropServices.InAttribute()] int WindowHandle, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Package);
	
	[System.Runtime.InteropServices.DispIdAttribute(2)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
	public virtual extern void CloseWindow();
	
	/// <summary>
	/// Same argument shape as DocumentsClass.Initialize: a VARIANT database and a BSTR path.
	/// </summary>
	[System.Runtime.InteropServices.DispIdAttribute(3)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
	public virtual extern void Initialize([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Database, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string SysPath);
}
}
