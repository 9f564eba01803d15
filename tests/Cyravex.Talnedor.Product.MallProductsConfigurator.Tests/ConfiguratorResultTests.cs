/*
 * Feeds raw configurator responses to MallProductsHelper.FilterConfiguratorResult and
 * FilterListConfiguratorResult and checks the parsed result. It looks at completion status, kmat
 * and saved data, and at the order numbers with their options and user texts. DriveResponse is
 * shared by the first two tests, which reach the failure cases by replacing text in it or
 * repeating it.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Product.MallProductsConfigurator.Core;
using Xunit;

namespace Cyravex.Talnedor.Product.MallProductsConfigurator.Tests
{
    // What the mall's web configurators hand back when they finish, read into the articles for the device. The
    // configurator pages themselves come from the mall's server (a local stand-in is still to come), and the
    // module's view model waits for the locale app component.
    public class ConfiguratorResultTests
    {
        /// <summary>
        /// Only one of the two mlfb elements has an order number, and of its two ezeile rows only
        /// one has a kagname. The assertions below show that the empty order number and the row
        /// without a kagname are both dropped, leaving one article with one user input.
        /// </summary>
        private const string DriveResponse =
            "<html><ns1:config xmlns:ns1=\"urn:dt\" status=\"complete\" material=\"1FK7\">" +
            "<ns1:mlfb ordernumber=\"1FK7022-5AK71-1LG0-Z\"><ns1:kag kagname=\"Q12\"/>" +
            "<ns1:ezeile kagname=\"Y84\" type=\"E\">Plant 4</ns1:ezeile><ns1:ezeile type=\"E\">no kag</ns1:ezeile></ns1:mlfb>" +
            "<ns1:mlfb ordernumber=\"\"/><ns1:savedata>UEsDBA==</ns1:savedata></ns1:config></html>";

        [Fact]
        public void AFinishedDriveConfiguration_GivesItsArticlesOptionsAndSaveData()
        {
            var result = MallProductsHelper.FilterConfiguratorResult(DriveResponse);

            Assert.True(result.IsCompleted);
            Assert.Equal("1FK7", result.Kmat);
            Assert.Equal("UEsDBA==", result.ExtractedSaveData);
            var mlfb = result.ExtractedMlfbs.Single();
            Assert.Equal("1FK7022-5AK71-1LG0-Z", mlfb.Mlfb);
            // The kag element's kagname becomes the article's only Z option.
            Assert.Equal(new[] { "Q12" }, mlfb.ZOptions);
            var input = mlfb.UserInputs.Single();
            Assert.Equal("Y84", input.KagName);
            Assert.Equal(ArticleProperties.Values.RowTypes.E, input.RowType);
            Assert.Equal("Plant 4", input.UserText);
        }

        [Fact]
        public void AResponseWithoutExactlyOneConfig_GivesNoResult_AndABrokenOneIsReported()
        {
            // An empty string, text with no config element, and a response holding two configs all
            // give null rather than an exception.
            Assert.Null(MallProductsHelper.FilterConfiguratorResult(""));
            Assert.Null(MallProductsHelper.FilterConfiguratorResult("<html>cancelled</html>"));
            Assert.Null(MallProductsHelper.FilterConfiguratorResult(DriveResponse + DriveResponse));
            // Replacing complete with incomplete in the status attribute still gives a result,
            // only with IsCompleted false.
            Assert.False(MallProductsHelper.FilterConfiguratorResult(DriveResponse.Replace("complete", "incomplete")).IsCompleted);
            // A config element whose inner markup is malformed, here an unclosed mlfb, is not
            // dropped but raises MallProductsConfiguratorException.
            Assert.Throws<MallProductsConfiguratorException>(() => MallProductsHelper.FilterConfiguratorResult("<ns1:config status=\"x\"><mlfb></ns1:config>"));
        }

        [Fact]
        public void AListConfiguration_GroupsItsEntriesByPosition_AndMarksEntriesWithOptions()
        {
            // Two positions: the first has an id and two entries, one of them carrying options;
            // the second has no id.
            const string response = "<list xmlns=\"urn:list\">" +
                "<position><id>P1</id><entries><entry><order-number>3SU1100-0AB20-1BA0</order-number><quantity>2</quantity></entry>" +
                "<entry><order-number>3SU1900-0AB71-0AA0</order-number><quantity>1</quantity>" +
                "<options><name>Y10</name><type>E</type><text>STOP</text></options></entry></entries></position>" +
                "<position><entries><entry><order-number>3SU1500-1AA10-1NA0</order-number><quantity>4</quantity></entry></entries></position></list>";

            // The response carries no material, so the expected kmat 3SU1 has to come from the
            // Constants.Kmat.SiriusAct argument.
            var result = MallProductsHelper.FilterListConfiguratorResult(response, Constants.Kmat.SiriusAct);

            Assert.True(result.IsCompleted);
            Assert.Equal("3SU1", result.Kmat);
            // Each string joins order number, quantity, mall group and id. Positions get groups A
            // and B in order, the entry with options gets -Z appended, and the position without an
            // id leaves the id empty.
            Assert.Equal(new[] { "3SU1100-0AB20-1BA0:2:A:P1", "3SU1900-0AB71-0AA0-Z:1:A:P1", "3SU1500-1AA10-1NA0:4:B:" },
                result.ExtractedMlfbs.Select(m => m.Mlfb + ":" + m.Quantity + ":" + m.MallGroup + ":" + m.Id));
            var option = result.ExtractedMlfbs.ElementAt(1);
            Assert.Equal(new[] { "Y10" }, option.ZOptions);
            Assert.Equal("STOP", option.UserInputs.Single().UserText);
        }
    }
}
