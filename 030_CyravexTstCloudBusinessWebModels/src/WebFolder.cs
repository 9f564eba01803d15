/*
 * Extends the business object view with a folder's account id and folder name. ConvertFrom builds
 * an instance from a Folder.
 */
using System.Runtime.Serialization;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.TstCloud.Business.Web.Models
{
    [DataContract]
    public class WebFolder : WebBusinessObject
    {
        #region Properties

        [DataMember(Name = "accountId")]
        public string AccountId
        {
            get;
            set;
        }

        [DataMember(Name = "folderName")]
        public string FolderName
        {
            get;
            set;
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// A null folder throws NullReferenceException. Type is set to Folder here, matching the
        /// base Folder constructor.
        /// </summary>
        public static WebFolder ConvertFrom(Folder folder)
        {
            // Name is left unset, so the folder name travels only as FolderName. Properties is the
            // empty dictionary made by the base parameterless constructor.
            return new WebFolder
                       {
                           AccountId = folder.AccountId,
                           FolderName = folder.FolderName,
                           Id = folder.Id,
                           ParentId = folder.ParentId,
                           Type = "Folder"
                       };
        }

        #endregion Methods
    }
}
