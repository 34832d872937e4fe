/*
 * Filters decide whether a cell value passes a condition. FieldFilterFactory picks the kind from
 * the filter text: a "js:" prefix yields a JavaScript filter run through Jint, any other non-empty
 * text yields a comparison filter, and null or empty text yields the shared Empty filter that
 * accepts everything. A comparison filter parses an optional operator and compares values as
 * numbers, dates or strings depending on what both sides parse as. GuidFieldFilter instead
 * compares with the current value of another rule, looked up by GUID through a RuleAccessor.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using DevExpress.Spreadsheet;
using Jint;
using Jint.Native;
using log4net;
using Converter2010.Core.Excel;
using priledor.common.Interop;
using System.Xml.Serialization;

namespace Converter2010.Core
{
    public class FieldFilter
    {
        /// <summary>
        /// Shared instance that accepts every value and displays as empty; the protected
        /// constructor leaves subclasses as the only other way to create filters.
        /// </summary>
        public static readonly FieldFilter Empty = new FieldFilter();

        protected FieldFilter() { }

        public virtual string GetDisplayValue(RuleAccessor ruleAccessor)
        {
            return string.Empty;
        }

        public virtual bool CheckValueMeetsFilter(string value, RuleAccessor ruleAccessor)
        {
            return true;
        }
    }

    public class StringFieldFilter : FieldFilter
    {
        private enum Operations
        {
            Equal,
            NotEqual,
            GreaterThan,
            GreaterThanOrEqual,
            LesserThan,
            LesserThanOrEqual
        }

        private readonly string _filterString;
        private Operations _operation;
        private Operand _filterValue;

        public override string ToString()
        {
            return _filterString;
        }

        public StringFieldFilter(string filterString)
        {
            _filterString = filterString.Trim();
            ParseFilterString();
        }

        void ParseFilterString()
        {
            string aOperationString;
            string aValueString;
            // Takes one or two leading characters from >, = and < as the operator and the rest as
            // the value. Example: ">=10" gives ">=" and "10"; "abc" has no operator and is matched
            // as equal to "abc".
            const string aOperationPattern = @"(^[>=<]{1,2})(.*)";

            var regex = new Regex(aOperationPattern);
            Match match = regex.Match(_filterString);
            if (match.Success)
            {
                aOperationString = match.Groups[1].Value;
                aValueString = match.Groups[2].Value;
            }
            else
            {
                aOperationString = "";
                aValueString = _filterString;
            }

            ParseAndSetOperation(aOperationString);
            _filterValue = new Operand(aValueString);
        }

        /// <summary>
        /// An unknown combination such as "==" or "=&lt;" sets ParseError and leaves the operation
        /// at its default, Equal.
        /// </summary>
        void ParseAndSetOperation(string operationString)
        {
            switch (operationString)
            {
                case "<":
                    _operation = Operations.LesserThan;
                    break;
                case ">":
                    _operation = Operations.GreaterThan;
                    break;
                case "=":
                    _operation = Operations.Equal;
                    break;
                case "<=":
                    _operation = Operations.LesserThanOrEqual;
                    break;
                case ">=":
                    _operation = Operations.GreaterThanOrEqual;
                    break;
                case "<>":
                    _operation = Operations.NotEqual;
                    break;
                case "":
                    _operation = Operations.Equal;
                    break;
                default:
                    ParseError = true;
                    break;
            }
        }

        public override string GetDisplayValue(RuleAccessor ruleAccessor)
        {
            return _filterString;
        }

        public override bool CheckValueMeetsFilter(string value, RuleAccessor ruleAccessor)
        {
            var aValue = new Operand(value);
            // CompareTo puts the cell value on the left: a filter ">5" with cell value "7"
            // evaluates 7 > 5 and returns true.
            return _filterValue.CompareTo(_operation, aValue);
        }

        public bool ParseError { get; private set; }

        private class Operand
        {
            protected readonly string StringValue;
            protected readonly double DoubleValue;
            protected readonly int IntValue;
            protected readonly DateTime DateValue;
            public enum CastLevelEnum
            {
                String,
                Date,
                Int,
                Double
            }

            protected readonly CastLevelEnum CastLevel;

            /// <summary>
            /// Tries date, int and double in turn, each success raising CastLevel, so the last
            /// successful parse wins. Example: "12" ends at Double, text that parses only as a date
            /// stays at Date, and text matching none stays String. Null is treated as empty text.
            /// </summary>
            public Operand(string valueString)
            {
                if (valueString == null)
                {
                    valueString = "";
                }
                StringValue = valueString.Trim();
                CastLevel = CastLevelEnum.String;
                if (DateTime.TryParse(valueString, out DateValue))
                {
                    CastLevel = CastLevelEnum.Date;
                }
                if (int.TryParse(valueString, out IntValue))
                {
                    CastLevel = CastLevelEnum.Int;
                }
                String filterValueString = ReplaceSeparatorAccordingToCurrentLocale(valueString);
                if (double.TryParse(filterValueString, out DoubleValue))
                {
                    CastLevel = CastLevelEnum.Double;
                }
            }

            /// <summary>
            /// Replaces either decimal separator with the current culture's, so "1,5" and "1.5"
            /// both parse: with "." as separator "1,5" becomes "1.5", otherwise "1.5" becomes
            /// "1,5".
            /// </summary>
            private static string ReplaceSeparatorAccordingToCurrentLocale(string numberStringWithProperSeparator)
            {
                NumberFormatInfo aNumberFormat = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();

                if (aNumberFormat.NumberDecimalSeparator == ".")
                {
                   numberStringWithProperSeparator = numberStringWithProperSeparator.Replace(',', '.');
                }
                else
                {
                    numberStringWithProperSeparator = numberStringWithProperSeparator.Replace('.', ',');
                }

                return numberStringWithProperSeparator;
            }

            /// <summary>
            /// Compares at the lower CastLevel of the two operands, so both sides use a
            /// representation each of them parsed into. Example: filter "abc" (String) against cell
            /// "7" (Double) compares as strings; filter "5" against cell "7" compares as doubles.
            /// </summary>
            public Boolean CompareTo(Operations operation, Operand operand)
            {
                CastLevelEnum aOpCastLevel = (operand.CastLevel < CastLevel) ? operand.CastLevel : CastLevel;

                switch (aOpCastLevel)
                {
                    case CastLevelEnum.String:
                        return Compare(operation, operand.StringValue, StringValue);
                    case CastLevelEnum.Date:
                        return Compare(operation, operand.DateValue, DateValue);
                    case CastLevelEnum.Int:
                        return Compare(operation, operand.IntValue, IntValue);
                    case CastLevelEnum.Double:
                        return Compare(operation, operand.DoubleValue, DoubleValue);
                    default:
                        throw new ConverterException();
                }

            }

            //loop code becouse generic T does not have explicit ==,!=,>,>=,<,<= operators
            private static bool Compare<T>(Operations operation, T leftOperand, T rightOperand)
                where T : IComparable<T>
            {
                switch (operation)
                {
                    case Operations.Equal:
                        {
                            return leftOperand.CompareTo(rightOperand) == 0;
                        }
                    case Operations.NotEqual:
                        {
                            return leftOperand.CompareTo(rightOperand) != 0;
                        }
                    case Operations.GreaterThan:
                        {
                            return leftOperand.CompareTo(rightOperand) > 0;
                        }
                    case Operations.GreaterThanOrEqual:
                        {
                            return leftOperand.CompareTo(rightOperand) >= 0;
                        }
                    case Operations.LesserThan:
                        {
                            return leftOperand.CompareTo(rightOperand) < 0;
                        }
                    case Operations.LesserThanOrEqual:
                        {
                            return leftOperand.CompareTo(rightOperand) <= 0;
                        }
                    default:
                        throw new ConverterException();
                }
            }
        }
    }

    /// <summary>
    /// Compares values against another rule's current value, found by GUID through a RuleAccessor
    /// at each check, so the filter follows that rule's value as it changes.
    /// </summary>
    public class GuidFieldFilter : FieldFilter
    {
        public override string ToString()
        {
            return Guid.ToString();
        }

        public GuidFieldFilter(Guid guid)
        {
            Guid = guid;
        }

        public Guid Guid { get; private set; }

        private string GetFilterValue(RuleAccessor ruleAccessor)
        {
            if (ruleAccessor == null)
            {
                throw new ArgumentNullException("ruleAccessor");
            }
            return ruleAccessor.GetRule(Guid).GetValue();
        }

        /// <summary>
        /// Shows the referenced rule's name in square brackets.
        /// </summary>
        public override string GetDisplayValue(RuleAccessor ruleAccessor)
        {
            if (ruleAccessor == null)
            {
                throw new ArgumentNullException("ruleAccessor");
            }

            return String.Format("[{0}]", ruleAccessor.GetRule(Guid).Name);
        }

        /// <summary>
        /// When the referenced rule reads record numbers, the check is delegated to its
        /// IntersectsWith; otherwise the value must equal the rule's value exactly, in an ordinal,
        /// case-sensitive string comparison.
        /// </summary>
        public override bool CheckValueMeetsFilter(string value, RuleAccessor ruleAccessor)
        {
            IRule rule = ruleAccessor.GetRule(Guid);
            if (rule.Source is ExcelRecordNumberDataSource)
            {
                return ((rule.Source as ExcelRecordNumberDataSource)).IntersectsWith(value);
            }
            return GetFilterValue(ruleAccessor) == value;
        }

        /// <summary>
        /// Lets callers find the filters that depend on a given rule.
        /// </summary>
        public bool GetsValueFrom(Guid ruleGuid)
        {
            return Guid == ruleGuid;
        }
    }

    /// <summary>
    /// Runs the text after "js:" as a script with the cell value bound to the variable arg; the
    /// script's result must be a boolean.
    /// </summary>
    public class JsFieldFilter : FieldFilter
    {
        public const string jsPrefix = "js:";
        private readonly string _filterString;

        public override string ToString()
        {
            return _filterString;
        }

        public JsFieldFilter(string filterString)
        {
            _filterString = filterString.Trim();
        }

        public override string GetDisplayValue(RuleAccessor ruleAccessor)
        {
            return _filterString;
        }

        /// <summary>
        /// A new engine is created for every call, so no script state carries over between values.
        /// Any failure, including a result that is not a bool and so fails the cast, is logged with
        /// the filter text and value and then rethrown.
        /// </summary>
        public override bool CheckValueMeetsFilter(string value, RuleAccessor ruleAccessor)
        {
            var jsEngine = new JintEngine();
            jsEngine.SetParameter("arg", value);
            try
            {
                return (bool)jsEngine.Run(this._filterString.Remove(0, jsPrefix.Length));
            }
            catch (Exception e)
            {

                logger.AddMessage(String.Format("Ошибка выполнения js-фильтра {0}({1}): {2}",
                    this._filterString, value, e.Message),
                    LogMessageType.ErrorMessage,
                    LogMessageCreater.ConverterLog);
                throw;
            }
        }
    }

    public class FieldFilterFactory
    {
        /// <summary>
        /// The "js:" check runs before any trimming, so leading whitespace makes the text a
        /// comparison filter instead. Whitespace-only text gives a comparison filter with an empty
        /// value and Equal, which accepts only values that are empty after trimming.
        /// </summary>
        public static FieldFilter Create(string filterString)
        {
            if (filterString != null && filterString.StartsWith(JsFieldFilter.jsPrefix))
            {
                return new JsFieldFilter(filterString);
            }
            if (!string.IsNullOrEmpty(filterString))
            {
                return new StringFieldFilter(filterString);
            }
            return FieldFilter.Empty;
        }
    }
}
