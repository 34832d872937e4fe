// Stand-in for the DevExpress assembly DevExpress.Office.v14.1.Core (part of the DevExpress Spreadsheet
// document API v14.1), which cannot be had here. It holds no types: the spreadsheet types live
// in DevExpress.Spreadsheet.v14.1.Core, which hands on to NPOI. This file exists because the
// "range" scripts in Converter2010.Core/Script.cs list DevExpress.Office.v14.1.Core.dll as a compiler reference.
[assembly: System.Reflection.AssemblyTitle("DevExpress.Office.v14.1.Core (stand-in)")]
[assembly: System.Reflection.AssemblyDescription("Empty stand-in for the DevExpress assembly of the same name.")]
