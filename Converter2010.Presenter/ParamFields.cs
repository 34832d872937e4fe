/*
 * Keeps one shared list of parameter fields keyed by a path-like full id, seeded with format masks
 * for a fixed set of entries. Callers reach it through Instance, read fields by id or by parent,
 * and load a new configuration with SetParams. SetParams drops all group entries, updates or
 * appends each supplied field, then raises OnSetParams. Only the private lookup helper adds
 * missing entries; the indexer and Childs leave the list unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Converter2010.Presenter
{
    public class ParamFields
    {
        /// <summary>
        /// Each mask is a composite format string, so "{0:0.000}" renders 2.5 as "2.500".
        /// </summary>
        private List<ParamField> _paramFields = new List<ParamField>()
        {
            new ParamField("/DCL/DCL_LOAD/G31_2", "{0:0}"),
            new ParamField("/DCL/DCL_LOAD/G31_7", "{0:0.000}"),
            new ParamField("/DCL/DCL_LOAD/G31_8", "{0:0.000}"),
            new ParamField("/DCL/DCL_LOAD/G31_8_1", "{0:0.000}"),
            new ParamField("/DCL/DCL_LOAD/G35", "{0:0.000}"),
            new ParamField("/DCL/DCL_LOAD/G38", "{0:0.000}"),
            new ParamField("/DCL/DCL_LOAD/G38_2", "{0:0.000}"),
            new ParamField("/DCL/DCL_LOAD/G42", "{0:0.00}"),
            new ParamField("/DCL/DCL_LOAD/G45", "{0:0.00}"),
            new ParamField("/DCL/DCL_LOAD/G46", "{0:0.00}"),
            new ParamField("/DCL/DCL_LOAD/ITEM_PRICE", "{0:0.00}"),
            new ParamField("/DCL/DCL_LOAD/ITEM_WEIGHT", "{0:0.00}"),
            new ParamField("/DCL/DCL_LOAD/PACKCOUNTPART", "{0:0.00}"),
            new ParamField("/DCL/DCL_LOAD/PACKCOUNTFULL", "{0:0.00}"),
            new ParamField("/DCL/DCL_LOAD/DCL_LOAD_ITEM/QUANTITY", "{0:0.000}"),
        };

        private static ParamFields _instance;
        public static ParamFields Instance
        {
            // The instance is created on first read, and later reads return the same object.
            get { return _instance ?? (_instance = new ParamFields()); }
        }

        public List<ParamField> Fields
        {
            // This is the live list, so edits made by callers change the shared state.
            get { return _paramFields;  }
        }

        public List<ParamField> Groups
        {
            get { return _paramFields.Where(p => p.IsGroup).ToList(); }
        }

        public ParamField this[string fullId]
        {
            // An unknown id yields a new, unstored ParamField instead of null.
            get { return _paramFields.FirstOrDefault(p=>p.FieldFullId == fullId) ?? new ParamField(); }
        }

        public List<ParamField> Childs(string fullId)
        {
            var field = _paramFields.FirstOrDefault(p => p.FieldFullId == fullId);
            // Null means the id is unknown, and an empty list means the field has no children.
            // Children match on the parent's Index, not on its full id.
            return field == null ? null : _paramFields.Where(p => p.ParentId == field.Index).ToList();
        }

        private ParamField GetFieldByFullId(string fullId)
        {
            // A missing id gets a field built from the id alone, so the setters always have a
            // target.
            if (_paramFields.FirstOrDefault(p => p.FieldFullId == fullId) == null)
                _paramFields.Add(new ParamField(fullId));

            return _paramFields.FirstOrDefault(p => p.FieldFullId == fullId);

        }

        public void SetSummaryMask(string fullId, string summaryMask)
        {
            GetFieldByFullId(fullId).SummaryMask = summaryMask;
        }

        public void ClearGroups()
        {
            _paramFields.RemoveAll(p=>p.IsGroup);
        }

        public event EventHandler<EventArgs> OnSetParams;
        public void SetParams(List<ParamField> fields)
        {
            if (fields == null)
                return;

            // Only groups named in the input survive, while non-group fields left out of the input
            // keep their old values.
            ClearGroups();

            foreach (var field in fields)
            {
                // If the input repeats an id, both entries update the same stored field and the
                // later one wins.
                var updField = GetFieldByFullId(field.FieldFullId);
                updField.Index = field.Index;
                updField.ParentId = field.ParentId;

                updField.IsGroup = field.IsGroup;
                updField.Name = field.Name;

                updField.ShowSummary = field.ShowSummary;
                updField.SummaryMask = field.SummaryMask;

                updField.ColorARGB = field.ColorARGB;
                updField.Visible = field.Visible;
                updField.Expanded = field.Expanded;
            }

            // Copying the handler to a local means the null check and the call use the same
            // handler list.
            var eOnSetParams = OnSetParams;
            if (eOnSetParams != null) eOnSetParams(this, new EventArgs());
        }
    }

}
