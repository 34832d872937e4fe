using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Converter2010.Core;
using Xunit;

namespace Converter2010.Tests
{
    /// <summary>A transfer into the destination module goes through CONV, which refuses it here.</summary>
    public class ModuleTransferTests
    {
        /// <summary>
        /// In one batch the refusal comes at BeginBatchTransfer; with a package per document, at
        /// the document's DoTransfer, whose temporary XML file is removed again.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ModuleTransferStopsAtConvRefusalAndLeavesNothing(bool everyDocumentIntoOwnPackage)
        {
            string file = Workbooks.Create(".xlsx", new object[] { "Номер" }, new object[] { 7301 });
            var tf = new Transformation();
            Schemes.Goods(tf, file, "A1:A2", "GoodsNumber");
            var tempFiles = Directory.GetFiles(Path.GetTempPath(), "tmp*");

            var error = Assert.Throws<COMException>(() => tf.DoTransferToModule(
                new TransformationProperties { EveryDocumentIntoOwnPackage = everyDocumentIntoOwnPackage }, false));

            Assert.Contains("not registered", error.Message);
            Assert.Empty(Directory.GetFiles(Path.GetTempPath(), "tmp*").Except(tempFiles)
                .Where(f => File.ReadAllText(f).Contains("<GoodsNumber>7301<")));
        }
    }
}
