/*
 * Resolves file paths under the application's data folder and opens XML readers on files found
 * there. Every lookup starts from GetDataLocation, which joins the app base directory with the
 * configured data folder path and throws if that folder is missing. Product definition graphs are
 * located by device family name, and application data files are routed to a Technical or Other
 * subfolder by file name. Empty arguments yield null, while a missing XML file throws rather than
 * returning null.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace Cyravex.SelectionTool.ProductSystem.XML
{
    [Serializable]
    public class XmlResourceServiceException : Exception
    {
        public XmlResourceServiceException ( )
        {
        }

        public XmlResourceServiceException ( string message )
            : base( message )
        {
        }

        public XmlResourceServiceException ( string message, Exception inner )
            : base( message, inner )
        {
        }

        protected XmlResourceServiceException ( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
        }
    }

    public class XmlResourceService : Base.Services.Resources.IXmlResourceService
    {
        /// <summary>
        /// Appended to the device family name to form the product definition graph file name.
        /// </summary>
        public const string CapdFileExtension = ".capd";

        /// <summary>
        /// Returns the path to the data folder of the test project
        /// </summary>
        public string GetDataLocation ( )
        {
            string currentAppFolder = AppDomain.CurrentDomain.BaseDirectory;

            if (currentAppFolder == null)
            {
                throw new XmlResourceServiceException( "current assembly location is null." );
            }
            // Adds the trailing separator so that plain string concatenation with the configured
            // relative path forms a valid path.
            if (!currentAppFolder.EndsWith( "\\" ))
            {
                currentAppFolder += "\\";
            }

            string dataFolder = currentAppFolder + ConfigurationHelper.DataFolderPath;
            if (!Directory.Exists( dataFolder ))
            {
                throw new XmlResourceServiceException( string.Format( "The path '{0}' could not be found.", dataFolder ) );
            }
            return dataFolder;
        }

        public string GetPathOfProductDefinitionGraph ( string deviceFamilyName )
        {
            // Returns null instead of throwing, so callers must check the result before use.
            if (string.IsNullOrEmpty( deviceFamilyName ))
            {
                return null;
            }

            string dataFolder = GetDataLocation();

            // For family "Alpha" this yields the data folder followed by "Alpha\Alpha.capd", so
            // each family has its own subfolder of the same name.
            string capdFile = dataFolder + deviceFamilyName + "\\" + deviceFamilyName + CapdFileExtension;

            if (!File.Exists( capdFile ))
            {
                return null;
            }

            return capdFile;
        }

        /// <summary>
        /// Returns the XmlReader for the given xml file
        /// </summary>
        public XmlReader GetXmlReader ( string xmlFile, string baseFolder )
        {
            if (string.IsNullOrEmpty( xmlFile ))
            {
                return null;
            }

            if (string.IsNullOrEmpty( baseFolder ))
            {
                return null;
            }

            // Path.Combine accepts a baseFolder with embedded separators such as
            // "ApplicationData\Technical".
            string resultPath = Path.Combine( GetDataLocation(), baseFolder, xmlFile );

            if (!File.Exists( resultPath ))
            {
                throw new XmlResourceServiceException( string.Format( "The path '{0}' could not be found.", resultPath ) );
            }

            // The returned reader keeps the file open until the caller disposes it.
            return XmlReader.Create( resultPath );
        }

        /// <summary>
        /// Returns the xml reader for the application data.
        /// Determines the right subfolder to use based on the filename.
        /// </summary>
        public XmlReader GetApplicationDataXml ( string xmlFile )
        {
            if (string.IsNullOrEmpty( xmlFile ))
            {
                return null;
            }

            // Different base folders
            string documentFolder = xmlFile.Contains("Technical") ? "ApplicationData\\Technical" : "ApplicationData\\Other";

            // The Contains check is case-sensitive, so "TechnicalSpec.xml" goes to Technical while
            // "technicalSpec.xml" goes to Other.
            return GetXmlReader( xmlFile, documentFolder );
        }
    }
}
