// Stand-in for the DevExpress WinForms controls (v14.1), which cannot be had here; built on Mono's own Windows Forms.
// Namespaces that the program imports with `using` but takes no type from; each needs one (internal) type to exist.
namespace DevExpress.Utils.Serializing { internal static class NamespaceHolder { } }
namespace DevExpress.XtraBars { internal static class NamespaceHolder { } }
namespace DevExpress.XtraEditors.DXErrorProvider { internal static class NamespaceHolder { } }
namespace DevExpress.XtraGrid.Views.Layout { internal static class NamespaceHolder { } }
namespace DevExpress.XtraTreeList.Blending { internal static class NamespaceHolder { } }
namespace DevExpress.XtraTreeList.Data { internal static class NamespaceHolder { } }
namespace DevExpress.XtraTreeList.Events { internal static class NamespaceHolder { } }
namespace DevExpress.XtraTreeList.Highlighting { internal static class NamespaceHolder { } }
namespace DevExpress.XtraTreeList.Localization { internal static class NamespaceHolder { } }
namespace DevExpress.XtraTreeList.Nodes.Operations { internal static class NamespaceHolder { } }
namespace DevExpress.XtraTreeList.Printing { internal static class NamespaceHolder { } }
namespace DevExpress.XtraTreeList.Scrolling { internal static class NamespaceHolder { } }
