/*
 * Tests a text service that Env builds from a product and a program XML text set. The tests cover
 * language fallback on lookup, edits saved through EditTextsCommand, tab-separated CSV import, and
 * adding a language to a texts file. xUnit creates a new instance, and so a new Env, for each
 * test. Within a test, the service and the assertions share that Env's graph, settings and
 * transaction manager, so earlier steps change later results.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Base.Windows.Services.Exceptions;
using Business.ProductDefinition.Extension.Helper;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using IpcPromotionTool.Base.IpcPromotionTool.Commands;
using IpcPromotionTool.Base.IpcPromotionTool.Services;
using IpcPromotionTool.Base.IpcPromotionTool.Text;
using Xunit;

namespace IpcPromotionTool.Base.IpcPromotionTool.Tests
{
    public class TextServiceTests
    {
        /// <summary>
        /// A has German and English, B has German and an empty French value, and C exists only as
        /// Ipt.C, so a plain "C" lookup must reach it through the prefix.
        /// </summary>
        private const string Program = "<Texts>"
            + "<Text TextId='A'><Translation Language='de' TextValue='A-de'/><Translation Language='en' TextValue='A-en'/></Text>"
            + "<Text TextId='B'><Translation Language='de' TextValue='B-de'/><Translation Language='fr' TextValue=''/></Text>"
            + "<Text TextId='Ipt.C'><Translation Language='de' TextValue='C-de'/></Text></Texts>";

        /// <summary>
        /// N1 brings Italian, the only language besides German and English that is loaded.
        /// </summary>
        private const string Product = "<Texts><Text TextId='N1'><Translation Language='de' TextValue='N-de'/><Translation Language='it' TextValue='N-it'/></Text></Texts>";

        private readonly Env _env = new Env();

        private static readonly CultureInfo French = new CultureInfo("fr");

        [Fact]
        public void GetText_FallsBackToEnglishGermanAndTheIptPrefix()
        {
            var service = _env.Texts(Product, Program);

            // There is no French A, so English wins over German.
            Assert.Equal("A-en", service.GetText("A", French));
            Assert.Equal("A-de", service.GetText("A", new CultureInfo("de")));
            // The empty French text was not loaded.
            Assert.Equal("B-de", service.GetText("B", French));
            Assert.Equal("C-de", service.GetText("C", French));
            // An unknown id yields null, while the blank id below throws.
            Assert.Null(service.GetText("D", French));
            Assert.Throws<ArgumentNullException>(() => service.GetText(" ", French));
            // The container wraps what the constructor throws.
            Assert.IsType<TextServiceException>(Assert.ThrowsAny<Exception>(() => _env.Texts(Product, "<Texts><Text TextId='X'><Translation/></Text></Texts>")).GetBaseException());
        }

        [Fact]
        public void EditedTexts_AreSavedInTheChangeSetAndReadInTheHeadquaterVersion()
        {
            var service = _env.Texts(Product, Program);
            // Without a texts root the one extra cached language is the target language.
            Assert.Equal("it", service.GetTextsLanguage());
            Assert.False(service.IsTranslateTextsAvailable());

            var command = new EditTextsCommand { Language = "fr" };
            command.TextList.Add(new TranslatedTextElement("B", "B-fr", "fr", "Program"));
            // Execute saves inside a transaction whose context id is TextIds.Texts.Change, and
            // afterwards the texts language is "fr".
            command.Execute(null);

            Assert.Equal(TextIds.Texts.Change, _env.Manager.Transaction.Context.Id);
            Assert.Equal("fr", service.GetTextsLanguage());
            // The saved B-fr is returned only once IsHeadquaterVersion is set; before that, the
            // German fallback stays.
            Assert.Equal("B-de", service.GetText("B", French));
            _env.Settings.IsHeadquaterVersion = true;
            Assert.Equal("B-fr", service.GetText("B", French));
            Assert.False(service.IsTextsLanguageValid("en"));
        }

        [Fact]
        public void ImportTextsAsCsv_TakesValidRowsAndReportsTheOthers()
        {
            var service = _env.Texts(Product, Program);
            // The last header column names the target language sv. The rows give a valid A, an
            // unknown Z, a B whose German text differs, and a B whose type is Product instead of
            // Program.
            var csv = Env.Write("T\tI\tC\tD\tE\tsv\r\nProgram\tA\tx\tA-de\tA-en\tA-sv\r\nProgram\tZ\tx\t\t\tz\r\nProgram\tB\tx\tB-changed\t\tb\r\nProduct\tB\tx\tB-de\t\tb\r\n");
            // Import throws until a texts root exists, so AddTextsRoot must run first.
            Assert.Throws<TextServiceException>(() => service.ImportTextsAsCsv(csv));
            TextsHelper.AddTextsRoot(_env.Graph, "fr");

            var errors = service.ImportTextsAsCsv(csv);

            // Errors come in row order. Only row A is applied, which makes sv the texts language
            // and A-sv the single translated element.
            Assert.Equal(new[] { "Text ID \"Z\" was not found.", "Text ID \"B\": the German text was changed from \"B-de\" to \"B-changed\".", "Text ID \"B\": the text type was changed from \"Program\" to \"Product\"." }, errors);
            Assert.Equal("sv", service.GetTextsLanguage());
            Assert.Equal("A-sv", TextsHelper.GetTranslatedTextElements(_env.Graph, text => true).Single().Translation);
            // A header of only two columns throws instead of returning errors.
            Assert.Throws<TextServiceException>(() => service.ImportTextsAsCsv(Env.Write("a\tb\r\n")));
        }

        [Fact]
        public void AddTextsToFile_AddsANewLanguageButNeverOverwrites()
        {
            var service = _env.Texts(Product, Program);
            var file = Env.Write(Program);

            service.AddTextsToFile(file, new[] { new TranslatedTextElement("A", "A-fr") }, "fr");
            Assert.Contains("TextValue=\"A-fr\"", File.ReadAllText(file));

            var before = File.ReadAllText(file);
            // Both adding the existing German language and adding the unknown id Q throw, and the
            // next assertion shows that the file text stays unchanged.
            Assert.Throws<TextServiceException>(() => service.AddTextsToFile(file, new[] { new TranslatedTextElement("A", "x") }, "de"));
            Assert.Throws<TextServiceException>(() => service.AddTextsToFile(file, new[] { new TranslatedTextElement("Q", "x") }, "fr"));
            Assert.Equal(before, File.ReadAllText(file));
        }
    }
}
