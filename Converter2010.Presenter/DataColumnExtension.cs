/*
 * Keeps a column's bound FieldInfo and IRule in its ExtendedProperties under keys taken from
 * DataBindPresenter, so the binding travels with the DataColumn itself.
 */
using System.Data;
using Converter2010.Core;

namespace Converter2010.Presenter
{
    public static class DataColumnExtension
    {
        public static FieldInfo GetFieldInfo(this DataColumn column)
        {
            // The `as` cast yields null when nothing was stored under the key or the value has
            // another type, so callers must handle null; GetFieldRule behaves the same way.
            return column.ExtendedProperties[DataBindPresenter.FieldInfoKey] as FieldInfo;
        }

        public static void SetFieldInfo(this DataColumn column, FieldInfo fieldInfo)
        {
            column.ExtendedProperties[DataBindPresenter.FieldInfoKey] = fieldInfo;
        }


        public static IRule GetFieldRule(this DataColumn column)
        {
            return column.ExtendedProperties[DataBindPresenter.FieldRuleKey] as IRule;
        }

        public static void SetFieldRule(this DataColumn column, IRule fieldRule)
        {
            column.ExtendedProperties[DataBindPresenter.FieldRuleKey] = fieldRule;
        }
    }
}
