/*
 * Checks XmlResourceService against a TestData folder that the constructor fills before every
 * test: one technical file, one "other" application-data file and a Pumps.capd graph.
 * GetApplicationDataXml picks the subfolder from the file name. GetPathOfProductDefinitionGraph
 * maps a family to "<family>\<family>.capd" when that file exists and to null otherwise. A missing
 * file or a missing data folder throws XmlResourceServiceException, while an empty or null name
 * gives null.
 */
using System;
using System.IO;
using Xunit;

namespace Cyravex.SelectionTool.ProductSystem.XML.Tests
{
    // The data folder is App.config's DataFolderPath ("TestData\") under the bin folder, joined with
    // "\" as the service does (build.sh runs Mono with MONO_IOMAP=all, which maps them to "/").
    public class XmlResourceServiceTests
    {
        /// <summary>
        /// BaseDirectory may or may not end in "\"; trimming it first leaves exactly one separator
        /// before TestData, and the trailing "\" lets Data match GetDataLocation's result character
        /// for character.
        /// </summary>
        static readonly string Data = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\') + @"\TestData\";
        readonly XmlResourceService _service = new XmlResourceService();

        public XmlResourceServiceTests()
        {
            Write(Path.Combine(Data, @"ApplicationData\Technical", "TechnicalData.xml"), "<technical />");
            Write(Path.Combine(Data, @"ApplicationData\Other", "News.xml"), "<other />");
            Write(Data + @"Pumps\Pumps.capd", "<graph />");
        }

        /// <summary>
        /// Creates the folders first, because WriteAllText fails when the target directory does not
        /// exist; rewriting the files for each test keeps them present even if a previous test
        /// moved things around.
        /// </summary>
        static void Write(string file, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
        }

        [Fact]
        public void ApplicationData_IsReadFromTheSubfolderTheFileNameSelects()
        {
            using (var technical = _service.GetApplicationDataXml("TechnicalData.xml"))
            using (var other = _service.GetApplicationDataXml("News.xml"))
            {
                // MoveToContent skips the declaration and whitespace up to the root element, so
                // Name then reads the root tag that tells the two files apart.
                technical.MoveToContent();
                other.MoveToContent();
                Assert.Equal("technical", technical.Name);
                Assert.Equal("other", other.Name);
            }
            Assert.Equal(Data, _service.GetDataLocation());
        }

        [Fact]
        public void ProductDefinitionGraph_IsTheFamilysCapdFileOrNull()
        {
            Assert.Equal(Data + @"Pumps\Pumps.capd", _service.GetPathOfProductDefinitionGraph("Pumps"));
            Assert.Null(_service.GetPathOfProductDefinitionGraph("Valves"));
            // An empty family name and a family without a capd file both give null instead of
            // throwing.
            Assert.Null(_service.GetPathOfProductDefinitionGraph(""));
        }

        [Fact]
        public void MissingFileOrDataFolder_Throws_EmptyNamesGiveNull()
        {
            Assert.Null(_service.GetXmlReader(null, "ApplicationData"));
            Assert.Null(_service.GetXmlReader("News.xml", ""));
            Assert.Null(_service.GetApplicationDataXml(""));
            Assert.Throws<XmlResourceServiceException>(() => _service.GetXmlReader("Missing.xml", "ApplicationData"));

            // Renaming the whole data folder is what makes GetDataLocation throw; the finally
            // block moves it back so the other tests, which share the folder, still find their
            // files.
            Directory.Move(Data, Data.TrimEnd('\\') + ".moved");
            try
            {
                Assert.Throws<XmlResourceServiceException>(() => _service.GetDataLocation());
            }
            finally
            {
                Directory.Move(Data.TrimEnd('\\') + ".moved", Data);
            }
        }
    }
}
