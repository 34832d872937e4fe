using System;
using System.Linq;
using System.Xml;
using Converter2010.Core;
using Xunit;

namespace Converter2010.Tests
{
    public class TransferTests
    {
        private const string Module = "Declarant.clsXMLConverterService";

        [Fact]
        public void TableRuleBoundToTableElementWritesOneRecordPerRow()
        {
            string file = Workbooks.Create(".xlsx",
                new object[] { "Номер", "Описание", "Цена" },
                new object[] { 1, "Болты", 2.5 },
                new object[] { 2, "Гайки", 3 });

            var tf = new Transformation();
            var src = SrcDocumentManager.CreateDocument(SrcDocumentType.Excel, file);
            var table = new Rule(tf, src.CreateRuleDataSource(file + "[Sheet1]!A1:C3"), true);
            tf.AddChildRule(table, true);
            var doc = DstDocumentManager.CreateDocument(Module, "gcGTD");
            table.Bind(doc.GetElement("/GTD/Goods"), RuleBindingDirection.ToNewRow);
            table.Childs[1].Bind(doc.GetElement("/GTD/Goods/GoodsNumber"), RuleBindingDirection.ToNewRow);
            table.Childs[2].Bind(doc.GetElement("/GTD/Goods/Description"), RuleBindingDirection.ToNewRow);

            var xml = new XmlDocument();
            xml.LoadXml(tf.DoTransferToString(new TransformationProperties()));

            var goods = xml.SelectNodes("/GTD/Goods").Cast<XmlNode>().ToList();
            Assert.Equal(2, goods.Count);
            Assert.Equal("Болты", goods[0]["Description"].InnerText);
            Assert.Equal("2", goods[1]["GoodsNumber"].InnerText);
        }
    }
}
