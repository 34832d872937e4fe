using System.Linq;
using System.Xml;
using Converter2010.Core;
using Xunit;

// A scheme binds its rules to the destination documents, which every new Transformation closes
// (DstDocumentManager.CloseAll): the tests run one after another, as the program runs one scheme.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Converter2010.Tests
{
    /// <summary>
    /// Schemes built in code the way the program's screens build them.
    /// </summary>
    internal static class Schemes
    {
        public const string Module = "Declarant.clsXMLConverterService";

        public static IDstDocument Gtd()
        {
            return DstDocumentManager.CreateDocument(Module, "gcGTD");
        }

        /// <summary>
        /// A table rule over range of the workbook's sheet, bound to /GTD/Goods; its field rules
        /// (column i is Childs[i + 1], Childs[0] is the row number) bound to the named Goods fields
        /// (null leaves a column unbound).
        /// </summary>
        public static Rule Goods(Transformation tf, string file, string range, params string[] fields)
        {
            var source = SrcDocumentManager.CreateDocument(SrcDocumentType.Excel, file);
            var table = new Rule(tf, source.CreateRuleDataSource(file + "[Sheet1]!" + range), true);
            tf.AddChildRule(table, true);
            table.Bind(Gtd().GetElement("/GTD/Goods"), RuleBindingDirection.ToNewRow);
            for (int i = 0; i < fields.Length; i++)
                if (fields[i] != null)
                    table.Childs[i + 1].Bind(Gtd().GetElement("/GTD/Goods/" + fields[i]), RuleBindingDirection.ToNewRow);
            return table;
        }

        /// <summary>A single-cell rule at the top of the scheme.</summary>
        public static Rule Cell(Transformation tf, string file, string cell)
        {
            var source = SrcDocumentManager.CreateDocument(SrcDocumentType.Excel, file);
            var rule = new Rule(tf, source.CreateRuleDataSource(file + "[Sheet1]!" + cell), false);
            tf.AddChildRule(rule, true);
            return rule;
        }

        /// <summary>
        /// A rule over a built-in script of SCRIPTS\Scripts.xml, added as an independent child of
        /// parent; inputs are the script's input values in order (a Guid names another rule).
        /// </summary>
        public static Rule Script(Transformation tf, IRule parent, string name, params object[] inputs)
        {
            var source = (ScriptRuleDataSource)SrcDocumentManager.CreateDocument(SrcDocumentType.Script, "Built-in")
                .CreateRuleDataSource(name);
            for (int i = 0; i < inputs.Length; i++)
                source.Script.InputParams[i].Value = inputs[i];
            source.SetScriptContext(new ScriptExecutionContext(new RuleDataAccessor(tf)));
            var rule = new Rule(parent, source, false);
            parent.AddChildRule(rule, true);
            return rule;
        }

        /// <summary>
        /// A declaration: DocNumber from cell F1; goods from A1:D6 (number, description, price,
        /// currency) kept when price >= 3 (text filter), description is not "гайки" (js: filter)
        /// and currency equals cell G1 (rule filter); the description goes through
        /// Priledor_UpperCase, the price through Priledor_CellFormula (doubled).
        /// </summary>
        public static void Declaration(Transformation tf, string extension)
        {
            string file = Workbooks.Create(extension,
                new object[] { "Номер", "Описание", "Цена", "Валюта", null, "10013160/010124/0000001", "RUB" },
                new object[] { 1, "болты", 2.5, "RUB" },
                new object[] { 2, "гайки", 3, "RUB" },
                new object[] { 3, "шайбы", 4, "USD" },
                new object[] { 4, "винты", 5, "RUB" },
                new object[] { 5, "скобы", 6.5, "RUB" });

            Cell(tf, file, "F1").Bind(Gtd().GetElement("/GTD/DocNumber"), RuleBindingDirection.ToNewRow);
            var currency = Cell(tf, file, "G1");
            var goods = Goods(tf, file, "A1:D6", "GoodsNumber", null, null, "Currency");
            IRule description = goods.Childs[2], price = goods.Childs[3];
            price.SetFilter(">=3");
            description.SetFilter("js:arg != 'гайки'");
            goods.Childs[4].SetFilter(currency.Guid);
            Script(tf, goods, "Priledor_UpperCase", description.Guid)
                .Bind(Gtd().GetElement("/GTD/Goods/Description"), RuleBindingDirection.ToNewRow);
            Script(tf, goods, "Priledor_CellFormula", price.Guid, "result = (cell.Value.NumericValue * 2).ToString();")
                .Bind(Gtd().GetElement("/GTD/Goods/Price"), RuleBindingDirection.ToNewRow);
        }

        /// <summary>What Declaration gives: one line per Goods record.</summary>
        public static readonly string[] DeclarationGoods = { "4|ВИНТЫ|10|RUB", "5|СКОБЫ|13|RUB" };

        public static XmlDocument Run(Transformation tf, TransformationProperties properties = null)
        {
            var xml = new XmlDocument();
            xml.LoadXml(tf.DoTransferToString(properties ?? new TransformationProperties()));
            return xml;
        }

        /// <summary>The records under xpath, each as its fields' values joined with '|'.</summary>
        public static string[] Records(XmlNode xml, string xpath)
        {
            return xml.SelectNodes(xpath).Cast<XmlNode>()
                .Select(n => string.Join("|", n.ChildNodes.Cast<XmlNode>().Select(c => c.InnerText)))
                .ToArray();
        }
    }
}
