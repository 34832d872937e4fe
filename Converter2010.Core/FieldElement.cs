/*
 * Leaf destination element that maps source rules onto a field, keyed by the rule bound to its
 * parent table. Bindings are kept either as one unparented entry under Guid.Empty or as entries
 * keyed by parent-table rules, never a mix. Rules returns the field's rule for the parent table's
 * currently selected rules row. The main-field flag is fixed at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Converter2010.Core
{
    public class FieldElement : Element
    {
        private bool _isMainField;

        public FieldElement(IDstDocument doc, string name, string description, string type, decimal minOccurs, IElement parent, bool isMainField)
            : base(doc, name, description, type, minOccurs, parent)
        {
            _isMainField = isMainField;
        }

        /// <summary>
        /// Maps a parent rule to the bound rule. Guid.Empty as the key means a binding with no
        /// parent rule.
        /// </summary>
        Dictionary<Guid, Guid> boundRules = new Dictionary<Guid, Guid>();

        public override List<Guid> Rules
        {
            get { return MakeCurrentRuleList(); }
        }

        private List<Guid> MakeCurrentRuleList()
        {
            List<Guid> result = new List<Guid>();

            // An unparented binding takes precedence and needs no parent table.
            if (boundRules.ContainsKey(Guid.Empty))
            {
                result.Add(boundRules[Guid.Empty]);
                return result;
            }

            // On this path Parent must be a TableElement, otherwise the cast throws
            // InvalidCastException.
            TableElement tableElement = (TableElement)Parent;

            foreach (Guid key in boundRules.Keys)
            {
                // Only bindings whose parent rule is in the table's selected rules row count.
                // Example: bindings {P1→F1, P2→F2} with selected row [P1] give [F1].
                if (tableElement.Rules.Contains(key))
                    result.Add(boundRules[key]);
            }

            // Two matches mean this field is fed by two source fields in one row. The message
            // names the description, the document and the path.
            if (result.Count > 1)
                throw new ConverterException(
                    string.Format("Элементу {0}({2}) документе {1} соответствует больше одного поля в исходном документе",
                    Description, Document.Name, this.GetPath()));

            return result;
        }

        public Dictionary<Guid, Guid> BoundRules
        {
            get { return boundRules; }
        }

        public override bool IsTable()
        {
            return false;
        }

        public override bool IsBinded()
        {
            return !(boundRules.Count == 0); 
        }

        public override void BindRule(Guid rule, Guid parentRule)
        {
            // Adding a parented binding after an unparented one throws, and so does adding an
            // unparented one after parented ones. Binding again under the same key replaces the
            // rule.
            if (parentRule != Guid.Empty && boundRules.ContainsKey(Guid.Empty))
                throw new ConverterException();

            if (parentRule == Guid.Empty && boundRules.Count > 0 && !boundRules.ContainsKey(Guid.Empty))
                throw new ConverterException();

            boundRules[parentRule] = rule;

            base.BindRule(rule, parentRule);
        }

        public override void UnbindRule(Guid ruleGuid)
        {
            // Keys are collected first, because removing from a Dictionary while enumerating it
            // throws.
            List<Guid> removeList = new List<Guid>();

            foreach (KeyValuePair<Guid, Guid> pair in boundRules)
            {
                if (pair.Value == ruleGuid)
                    removeList.Add(pair.Key);
            }

            foreach (Guid guid in removeList)
            {
                boundRules.Remove(guid);
            }

            base.UnbindRule(ruleGuid);

        }

        public override bool IsMainField
        {
            get
            {
                return _isMainField;
            }
        }
    }

}
