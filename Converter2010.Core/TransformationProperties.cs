/*
 * Holds the options of one transformation run and resolves which post-transform XSL files apply to
 * a destination schema. SetTransformationFileName sets the folder and the general file. Until it
 * is called both are empty strings, so GetPostTransformXslFiles only looks at a path relative to
 * the current directory.
 */
using System.Collections.Generic;
using System.IO;

namespace Converter2010.Core
{
    /// <summary>
    /// Искомый документ – документ, куда эксель трансформируется
    /// </summary>
    public class TransformationProperties
    {
        public bool ToExistentDocument { get; set; }
        public bool EveryDocumentIntoOwnPackage { get; set; }
        public bool UpperCaseForAllFields { get; set; }
        public bool FromMultipleSheets { get; set; }
        public string[] SelectedSheets { get; set; }

        private string _postTransformFolder;
        private string _postTransformFile;

        /// <summary>
        /// Created once and never replaced; callers change the filter through the DocumentFilter
        /// getter.
        /// </summary>
        private readonly DstDocumentList _documentFilter = new DstDocumentList();

        /// <summary>
        /// A single shared instance with all four flags false and no selected sheets.
        /// </summary>
        public static readonly TransformationProperties Default =
            new TransformationProperties
            {
                ToExistentDocument = false,
                EveryDocumentIntoOwnPackage = false,
                UpperCaseForAllFields = false,
                FromMultipleSheets = false
            };

        public DstDocumentList DocumentFilter => _documentFilter;

        public TransformationProperties()
        {
            _postTransformFolder = "";
            _postTransformFile = "";
        }

        /// <summary>
        /// Files come in a fixed order: per-schema, then general, then UpperCase.xsl, and only
        /// those that exist are added. Example: progId "P" and schema "a.xsd" give
        /// PostTransform\P\a.xsl.
        /// </summary>
        public IEnumerable<string> GetPostTransformXslFiles(string progId, string schemaFileName)
        {
            var result = new List<string>();
            var specialPostTransformFile = Path.Combine(Path.Combine(_postTransformFolder, progId),
                                                        Path.GetFileNameWithoutExtension(schemaFileName) + ".xsl");

            if (File.Exists(specialPostTransformFile)) result.Add(specialPostTransformFile);
            if (File.Exists(_postTransformFile)) result.Add(_postTransformFile);
            if (UpperCaseForAllFields)
            {
                var specialFile = Path.Combine(_postTransformFolder, "UpperCase.xsl");
                if (File.Exists(specialFile)) result.Add(specialFile);
            }
            return result;
        }

        public void SetTransformationFileName(string transformationFileName)
        {
            // "x.xml" becomes "x.xsl" in the same folder as the transformation file.
            var postTransformFile = Path.ChangeExtension(transformationFileName, "xsl");
            _postTransformFolder = Path.Combine(ReflectionHelper.GetAssemblyPath(), "PostTransform");
            _postTransformFile = postTransformFile;
        }
    }
}
