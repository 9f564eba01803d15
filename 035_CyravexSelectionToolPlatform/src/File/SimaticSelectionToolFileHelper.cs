/*
 * Finds every MLFB element anywhere below an XML root, which can come from a stream, a file path
 * or an element already in memory. It reads the texts of these elements and can rewrite them in
 * place from a list of key/value pairs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Cyravex.SelectionTool.Platform.File
{
  public class SimaticSelectionToolFileHelper
  {
    // xml element and attribute names
    public struct ElementNames
    {
      public const string Mlfb = "MLFB";
    }

    /// <summary>
    /// The document is loaded fully during this call, so the stream can be closed afterwards; only
    /// the descendant search is deferred.
    /// </summary>
    public static IEnumerable<XElement> GetMlfbElements (Stream stream) {
      return XElement.Load (stream).Descendants (ElementNames.Mlfb);
    }

    public static IEnumerable<XElement> GetMlfbElements (string path) {
      return XElement.Load (path).Descendants (ElementNames.Mlfb);
    }

    public static IEnumerable<XElement> GetMlfbElements (XElement rootElement) {
      return rootElement.Descendants (ElementNames.Mlfb);
    }

    public static IEnumerable<string> GetMlfbs (string path) {
      return GetMlfbElements (path).Select (e => e.Value);
    }

    public static IEnumerable<string> GetMlfbs (Stream stream) {
      return GetMlfbElements (stream).Select (e => e.Value);
    }

    public static void ReplaceMlfbs (IEnumerable<XElement> mlfbElements, IEnumerable<KeyValuePair<string, string>> mlfbs, Func<KeyValuePair<string, string>, string> converter) {
      // Turned into a list once because it is searched again for every element. With duplicate
      // keys the first pair wins, and elements with empty text or no matching key keep their
      // value.
      mlfbs = mlfbs.ToList ();
      foreach (XElement mlfbElement in mlfbElements) {
        if (!string.IsNullOrEmpty (mlfbElement.Value)) {
          KeyValuePair<string, string> mlfbKeyValuePair = mlfbs.FirstOrDefault (x => x.Key == mlfbElement.Value);
          if (!string.IsNullOrEmpty (mlfbKeyValuePair.Key)) {
            mlfbElement.Value = converter (mlfbKeyValuePair);
          }
        }
      }
    }
  }
}
