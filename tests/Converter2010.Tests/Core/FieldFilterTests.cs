using System;
using Converter2010.Core;
using Xunit;

namespace Converter2010.Tests
{
    /// <summary>
    /// The filters that Rule.CurrentRecordMeetsFilter asks of each field value (made by
    /// FieldFilterFactory from the text that SetFilter gets). A rule filter (GuidFieldFilter) is
    /// in the declaration of FileTransferTests.
    /// </summary>
    public class FieldFilterTests
    {
        /// <summary>The value is compared with the filter at the weaker of their types: text, date, number.</summary>
        [Theory]
        [InlineData("=болты", "болты", true)]
        [InlineData("болты", "гайки", false)]
        [InlineData("<>5", "7", true)]
        [InlineData(">5", "10", true)]
        [InlineData("<5", "10", false)]
        [InlineData(">=10", "10,0", true)]
        [InlineData("<=1,5", "1.5", true)]
        [InlineData(">2/1/2020", "10/1/2020", true)]
        [InlineData("<5", "abc", false)]
        public void TextFilterComparesTyped(string filter, string value, bool meets)
        {
            var fieldFilter = FieldFilterFactory.Create(filter);

            Assert.IsType<StringFieldFilter>(fieldFilter);
            Assert.Equal(meets, fieldFilter.CheckValueMeetsFilter(value, null));
        }

        [Theory]
        [InlineData("js:arg > 2", "3", true)]
        [InlineData("js: arg == 'RUB'", "USD", false)]
        public void JsFilterReturnsScriptResult(string filter, string value, bool meets)
        {
            Assert.Equal(meets, FieldFilterFactory.Create(filter).CheckValueMeetsFilter(value, null));
        }

        [Fact]
        public void JsFilterErrorIsRethrown()
        {
            var filter = FieldFilterFactory.Create("js:noSuchFunction(arg)");

            Assert.ThrowsAny<Exception>(() => filter.CheckValueMeetsFilter("1", null));
        }
    }
}
