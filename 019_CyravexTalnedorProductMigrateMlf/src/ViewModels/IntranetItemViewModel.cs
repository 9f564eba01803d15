namespace Cyravex.Talnedor.Product.MigrateMlfbsWizard.ViewModels
{
    #region

    using System;
    using Helper;
    using Windows.Prism;

    #endregion

    /// <summary>
    ///     Provides a simple viewmodel for a html page shown in a websitecontrol which is internally located.
    /// </summary>
    public class IntranetItemViewModel : ViewModelBase
    {
        /// <summary>
        /// Empty strings are rejected the same way as null, and both raise ArgumentNullException,
        /// not ArgumentException.
        /// </summary>
        public IntranetItemViewModel(MigrateMlfbsWizardModel wizardModel, string textId, string link)
        {
            if (wizardModel == null)
            {
                throw new ArgumentNullException("wizardModel");
            }
            if (string.IsNullOrEmpty(textId))
            {
                throw new ArgumentNullException("textId");
            }
            if (string.IsNullOrEmpty(link))
            {
                throw new ArgumentNullException("link");
            }

            // The description is looked up once here; a later change of text source or language
            // does not update it.
            Description = wizardModel.TextAppComponent.GetText(textId);
            Link = link;
        }

        /// <summary>
        ///     Gets the description of the link.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        ///     Gets the link to the website.
        /// </summary>
        public string Link { get; private set; }
    }
}
