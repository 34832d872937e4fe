/*
 * Mutable, serializable set of display settings for one field: Index and ParentId, a group flag,
 * name, summary flag and mask, colour, visibility and expansion. FieldInfo reads these values by
 * looking up ParamFields.Instance with its FullId. The constructors taking a full id fill in fixed
 * defaults, and the mask overload also turns the summary on.
 */
using System;
using System.Drawing;
using Converter2010.Core;

namespace Converter2010.Presenter
{
    //параметры поля, задаваемые при импорте
    [Serializable]
    public class ParamField
    {
        /// <summary>
        /// -1 is the default for both Index and ParentId, and the constructors that take a full id
        /// pass -1 for them as well.
        /// </summary>
        private int _index = -1;
        private int _parentId = -1;
        /// <summary>
        /// Colour is held as the packed int from Color.ToArgb; Color.FromArgb turns it back into a
        /// Color.
        /// </summary>
        private int _colorARGB = Color.CornflowerBlue.ToArgb();
        private bool _visible = true;

        private bool _isGroup = false;
        private string _name;
        private string _fieldFullId;
        private bool _showSummary = false;
        private string _summaryMask;
        private bool _expanded;

        /// <summary>
        /// Returns the shared ParamFields singleton, not a list owned by this instance.
        /// </summary>
        public ParamFields ParamsList { get { return ParamFields.Instance; } }

        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }
        public int ParentId
        {
            get { return _parentId; }
            set { _parentId = value; }
        }

        public bool IsGroup
        {
            get { return _isGroup; }
            set { _isGroup = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string FieldFullId
        {
            get { return _fieldFullId; }
            set { _fieldFullId = value; }
        }
        public bool ShowSummary
        {
            get { return _showSummary; }
            set { _showSummary = value; }
        }
        public string SummaryMask
        {
            get { return _summaryMask; }
            set { _summaryMask = value; }
        }
        public int ColorARGB
        {
            get { return _colorARGB; }
            set { _colorARGB = value; }
        }
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }
        public bool Expanded
        {
            get { return _expanded; }
            set { _expanded = value; }
        }

        /// <summary>
        /// Leaves Name, FieldFullId and SummaryMask null and ShowSummary and Expanded false; only
        /// the field initializers supply the other defaults.
        /// </summary>
        public ParamField()
        {
            _index = -1;
        }

        public ParamField(int index, int parentId,
            bool isGroup, string name, string fieldFullId,
            bool showSummary, string summaryMask,
            int colorARGB, bool visible,
            bool expanded)
        {
            _index = index;
            _parentId = parentId;
            _isGroup = isGroup;
            _name = name;
            _fieldFullId = fieldFullId;
            _showSummary = showSummary;
            _summaryMask = summaryMask;
            _colorARGB = colorARGB;
            _visible = visible;
            _expanded = expanded;
        }

        /// <summary>
        /// The summary is off, but the mask is preset to "{0:#}", a composite format that prints a
        /// number with no decimals, so 12.6 shows as "13".
        /// </summary>
        public ParamField(string fieldFullId) :
            this(
                index: -1,
                parentId: -1,
                isGroup: false,
                name: "",
                fieldFullId: fieldFullId,
                showSummary: false, 
                summaryMask: "{0:#}",
                colorARGB: Color.CornflowerBlue.ToArgb(),
                visible: true,
                expanded: true)
        { }

        /// <summary>
        /// Same defaults as the one-argument constructor, except that the given mask replaces
        /// "{0:#}" and ShowSummary is turned on.
        /// </summary>
        public ParamField(string fieldFullId, string summaryMask) :
            this(
                index: -1,
                parentId: -1,
                isGroup: false,
                name: "",
                fieldFullId: fieldFullId,
                showSummary: true, //так как указана маска, установим показ итога
                summaryMask: summaryMask,
                colorARGB: Color.CornflowerBlue.ToArgb(),
                visible: true,
                expanded: true)
        { }
    }
}
