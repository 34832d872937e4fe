/*
 * Declares the managed view of a COM form object and of the dispatch event interface it raises,
 * letting .NET code drive the form and receive its callbacks. Every member carries a DispId that
 * must match the one in the COM type, because late-bound calls and events are resolved by that
 * number. Strings cross as BSTR and object values as VARIANT. TypeIdentifier with the Guid lets
 * the runtime treat each interface as equivalent to any other declaration that has the same GUID.
 */
using System;
using System.Runtime.InteropServices;

namespace PPDFORMLib
{
	[Guid("0EAFA36F-0B21-4152-93FC-02FA0B2396D2")]
	[ComImport]
	[TypeIdentifier]
	public interface ITDForm
	{
		string FormPath
		{
			[DispId(5)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(5)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(6)]
		void Connect();

		string DataField
		{
			[DispId(7)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(7)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		string StatusLine
		{
			[DispId(20)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		/// <summary>
		/// Xml is marshalled as a VARIANT, so the form receives whatever the object holds; a
		/// string, for example, arrives as a BSTR.
		/// </summary>
		[DispId(27)]
		void DataLoadXml([In] [MarshalAs(UnmanagedType.Struct)] object Xml);

		bool ShowToolbars
		{
			[DispId(36)]
			get;
			[DispId(36)]
			[param: In]
			set;
		}
	}

	/// <summary>
	/// Sinks that implement this interface are called only through IDispatch, by DispId, so the
	/// managed method names do not decide which callback runs.
	/// </summary>
	[Guid("18B475AF-A3AE-4AC2-BC2A-44B878EBA51A")]
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeIdentifier]
	public interface _ITDFormEvents
	{
		[DispId(1)]
		void StatusLine([In] int FieldType);

		/// <summary>
		/// Path is an out BSTR: the sink hands the form back a path for the given ParamName.
		/// </summary>
		[DispId(2)]
		void OnProcessPath([In] [MarshalAs(UnmanagedType.BStr)] string ParamName,
		                   [MarshalAs(UnmanagedType.BStr)] out string Path);

		[DispId(3)]
		void RefBook();

		[DispId(4)]
		void OnRefBookDB([In] [MarshalAs(UnmanagedType.BStr)] string ParamName,
		                 [MarshalAs(UnmanagedType.Struct)] out object Path);

		[DispId(5)]
		void OnSynchronize([MarshalAs(UnmanagedType.Struct)] object vReserved);

		[DispId(6)]
		void DoRefBook([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string KeyName,
		               [MarshalAs(UnmanagedType.Struct)] object KeyValue, out int pResult,
		               [MarshalAs(UnmanagedType.Struct)] out object pValueArray);

		[DispId(7)]
		void OnPrint([In] [MarshalAs(UnmanagedType.BStr)] string PrinterName,
		             [In] [MarshalAs(UnmanagedType.BStr)] string SheetName, [In] int PrintCopy);

		[DispId(8)]
		void OnConverterDrop([In] [MarshalAs(UnmanagedType.BStr)] string Path,
		                     [In] [MarshalAs(UnmanagedType.Struct)] object dataObject);

		[DispId(9)]
		void DoRefConst([In] int IsForField, out int pResult);

		[DispId(10)]
		void DoFunction([In] [MarshalAs(UnmanagedType.BStr)] string Name,
		                [In] [MarshalAs(UnmanagedType.Struct)] object Params,
		                [MarshalAs(UnmanagedType.Struct)] out object pResult, out int pFnResult);

		[DispId(11)]
		void OnConverterPaste([In] [MarshalAs(UnmanagedType.BStr)] string Path,
		                      [In] [MarshalAs(UnmanagedType.Struct)] object dataObject,
		                      out int pFnResult);

		[DispId(12)]
		void OnDblClick([MarshalAs(UnmanagedType.Struct)] out object handled);

		[DispId(13)]
		void DoAfterRefBook(out int pResult, [MarshalAs(UnmanagedType.Struct)] out object pValueArray);
	}
}
