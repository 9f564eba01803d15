/*
 * Checks BusinessObjectHelper.GetPropertyValue on a bare Identifiable. A stored value reads back
 * typed, and a missing key gives the type's default. A stored int read as long throws
 * InvalidCastException, and a null object or an empty key throws ArgumentNullException naming the
 * parameter. A last test checks the description strings of two statistics event ids.
 */
using System;
using Cyravex.Business.Model;
using Cyravex.Business.Model.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Xunit;

namespace Cyravex.Business.Tests
{
    public class ModelTests
    {
        [Fact]
        public void GetPropertyValueReadsTheStoredValueTyped()
        {
            var node = new Identifiable();
            node.SetProperty("Count", 3);

            Assert.Equal(3, BusinessObjectHelper.GetPropertyValue<int>(node, "Count"));
        }

        [Fact]
        public void GetPropertyValueMissingGivesDefaultAndWrongTypeThrows()
        {
            var node = new Identifiable();
            node.SetProperty("Count", 3);

            // A missing key yields default(T): 0 for int and null for string, with no exception.
            Assert.Equal(0, BusinessObjectHelper.GetPropertyValue<int>(node, "Missing"));
            Assert.Null(BusinessObjectHelper.GetPropertyValue<string>(node, "Missing"));
            // The value was stored as an int and is not widened to long; reading it as long
            // throws.
            Assert.Throws<InvalidCastException>(() => BusinessObjectHelper.GetPropertyValue<long>(node, "Count"));
        }

        [Fact]
        public void GetPropertyValueRejectsMissingArguments()
        {
            Assert.Equal("businessObject", Assert.Throws<ArgumentNullException>(() => BusinessObjectHelper.GetPropertyValue<int>(null, "Count")).ParamName);
            // An empty key is refused with ArgumentNullException as well, and the exception names
            // propertyKey.
            Assert.Equal("propertyKey", Assert.Throws<ArgumentNullException>(() => BusinessObjectHelper.GetPropertyValue<int>(new Identifiable(), "")).ParamName);
        }

        [Fact]
        public void StatisticsEventsKeepTheirOwnDescription()
        {
            Assert.Equal("Select - Recommendation", GlobalConstants.StatisticsEventIds.OpenRecommendationPopup.GetDescription());
            Assert.Equal("PriceRequestTimeout - Desktop", GlobalConstants.StatisticsEventIds.PriceRequestTimeoutFromDesktop.GetDescription());
        }
    }
}
