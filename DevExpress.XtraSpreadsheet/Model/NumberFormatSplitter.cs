/*
 * Splits a number format code into its semicolon-separated sections, skipping semicolons inside
 * double quotes or escaped by a backslash; quotes and backslashes stay in the section text. Null
 * or empty input gives an empty array, and a trailing semicolon yields an empty last section.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DevExpress.XtraSpreadsheet.Model {
	public static class NumberFormatSplitter {
		public static string[] Split(string formatCode) {
			List<string> sections = new List<string>();
			if (!String.IsNullOrEmpty(formatCode))
				SplitCore(formatCode, sections);
			return sections.ToArray();
		}
		static void SplitCore(string formatCode, List<string> formats) {
			bool isQuoteDelimit = false;
			bool isBackSlashDelimit = false;
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < formatCode.Length; i++) {
				char ch = formatCode[i];
				if (ch == '\"') {
					if (isBackSlashDelimit)
						isBackSlashDelimit = false;
					else
						isQuoteDelimit = !isQuoteDelimit;
				}
				else if (ch == '\\') {
					if (!isQuoteDelimit)
						isBackSlashDelimit = !isBackSlashDelimit;
				}
				else if (ch == ';') {
					// Example: 0;"a;b";\; gives three sections: 0, "a;b" and \; with its escaped
					// semicolon kept.
					if (isBackSlashDelimit) {
						isBackSlashDelimit = false;
					}
					else if (!isQuoteDelimit) {
						formats.Add(builder.ToString());
						builder.Clear();
						continue;
					}
				}
				else if (isBackSlashDelimit) {
					isBackSlashDelimit = false;
				}
				builder.Append(ch);
			}
			formats.Add(builder.ToString());
		}
	}
}
