/*
 * Holds the outcome of an article choice: the main article's Mlfb, the Mlfb strings of the chosen
 * accessories and a multiplier, fixed by the constructor because the setters are private.
 */
using System.Collections.Generic;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ValueObjects
{
    public class ArticleChooserResult
    {
        #region Constructors and Destructor

        /// <summary>
        /// Stores the arguments as given without null checks; the accessory sequence is kept as the
        /// same reference the caller passed.
        /// </summary>
        public ArticleChooserResult(string mainArticleMlfb, IEnumerable<string> accessoryMlfbs, int multiplier)
        {
            MainArticleMlfb = mainArticleMlfb;
            AccessoryMlfbs = accessoryMlfbs;
            Multiplier = multiplier;
        }

        #endregion

        #region Properties

        public IEnumerable<string> AccessoryMlfbs { get; private set; }

        public string MainArticleMlfb { get; private set; }

        public int Multiplier { get; private set; }

        #endregion
    }
}
