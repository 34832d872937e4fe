/*
 * Describes one script parameter, with a fixed name, description and type, a settable value and a
 * growing list of allowed values.
 */
using System;
using System.Collections.Generic;

namespace Converter2010.Core
{
    public class ScriptParam
    {
        private string name;
        private object value;
        private string description;
        private string type;
        private IList<object> possiblevalues;

        public ScriptParam(string name, object value, string description, string type)
        {
            this.name = name;
            this.value = value;
            this.description = description;
            this.type = type;
            this.possiblevalues = new List<object>();
        }

        public string Name
        {
            get { return name; }
        }

        public object Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Returns null for no value, a Guid as the boxed Guid, and anything else as its ToString
        /// text; for example, the int 5 comes back as "5".
        /// </summary>
        public object GetValue()
        {
            if (value == null)
                return null;
            if (Value.GetType() == typeof(Guid))
                return Value;
            return Value.ToString();
        }

        public string Description
        {
            get { return description; }
        }

        public string Type
        {
            get { return type; }
        }

        public IList<object> PossibleValues
        {
            get { return possiblevalues; }
        }

        public void AddPossibleValue(object obj)
        {
            this.possiblevalues.Add(obj);
        }
    }
}
