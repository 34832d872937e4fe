/*
 * Base destination-document element. It stores its name, description, type, minimum occurrence
 * count, owning document and parent, and builds a slash-separated path by walking up through its
 * parents. Binding and unbinding a rule raises RuleBinded or RuleUnbinded. Derived elements
 * override the binding members to record rules, then call these base versions so the events still
 * fire. The table and rule-iteration members are virtual, for derived element kinds to supply.
 */
using System;
using System.Collections.Generic;

namespace Converter2010.Core
{
    public class Element : IElement
    {
        private string name;
        private string description;
        private string type;
        private decimal minOccurs;
        private IElement parent;
        private IDstDocument document;

        /// <summary>
        /// Protected, so elements are created only through derived types. Values are stored as
        /// given, without checks.
        /// </summary>
        protected Element(IDstDocument doc, string name, string description, string type, decimal minOccurs, IElement parent)
        {
            this.document = doc;
            this.name = name;
            this.description = description;
            this.type = type;
            this.minOccurs = minOccurs;
            this.parent = parent;
        }

        #region Implementation of INamedElement

        public string Name
        {
            get { return this.name; }
        }

        public string Description
        {
            get { return this.description; }
        }

        public string Type
        {
            get { return this.type; }
        }

        public decimal MinOccurs
        {
            get { return this.minOccurs; }
        }

        public IDstDocument Document
        {
            get { return this.document; }
        }

        #endregion

        #region Implementation of IElement

        public IElement Parent
        {
            get { return this.parent; }
        }

        /// <summary>
        /// The recursion ends at the element whose parent is null, which adds the leading slash.
        /// Example: root "Doc" with child "Table" and grandchild "Sum" gives "/Doc/Table/Sum".
        /// </summary>
        public string GetPath()
        {
            if (parent != null)
                return parent.GetPath() + @"/" + this.Name;
            else
                return "/" + this.Name;
        }

        #endregion
        
        /// <summary>
        /// Raised by both BindRule overloads, with this element as sender and empty event args.
        /// </summary>
        public event EventHandler RuleBinded;
	    
        public event EventHandler RuleUnbinded;

        /// <summary>
        /// Only the event is raised here. Overrides record the binding themselves and then call
        /// this.
        /// </summary>
        public virtual void BindRule(Guid ruleGuid, RuleBindingDirection direction)
        {
            if (RuleBinded != null)
            {
                RuleBinded(this, EventArgs.Empty);
            }
        }

        public virtual void BindRule(Guid rule, Guid parentRule)
        {
            if (RuleBinded != null)
            {
                RuleBinded(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises RuleUnbinded whether or not the rule was bound.
        /// </summary>
        public virtual void UnbindRule(Guid ruleGuid)
        {
            if (RuleUnbinded != null)
            {
                RuleUnbinded(this, EventArgs.Empty);
            }
        }

        public virtual IList<IElement> Items
        {
            get { throw new NotImplementedException(); }
        }

        public virtual List<Guid> Rules
        {
            get { throw new NotImplementedException(); }
        }

        public virtual bool IsTable()
        {
            throw new NotImplementedException();
        }

        public virtual bool IsBinded()
        {
            throw new NotImplementedException();
        }

        public virtual Guid SelectedRule
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public virtual void SelectFirstRulesRow(TransferExecutionContext transferExecutionContext)
        {
            throw new NotImplementedException();
        }

        public virtual void SelectNextRulesRow(TransferExecutionContext transferExecutionContext)
        {
            throw new NotImplementedException();
        }

        public virtual bool EndOfRulesRows
        {
            get
            {
                throw new NotImplementedException();
            }
            protected set
            {
                throw new NotImplementedException();
            }
        }

        public virtual bool IsMainField
        {
            get { throw new NotImplementedException(); }
        }



    }
}
