/*
 * Enumerates newline conventions; MsDos and Unix are aliases sharing the values of CrLf and Lf.
 */
namespace DevExpress.XtraSpreadsheet.Internal {
	public enum NewlineType {
		CrLf = 0,
		Lf = 1,
		Cr = 2,
		LfCr = 3,
		VerticalTab = 4,
		FormFeed = 5,
		MsDos = CrLf,
		Unix = Lf,
		Auto = -1,
		AnyCrLf = -2,
	}
}
