/*
 * Extends the business object view of a project with creation and last-write times and a folder
 * id.
 */
using System;
using System.Runtime.Serialization;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.TstCloud.Business.Web.Models
{
    [DataContract]
    public class WebProject : WebBusinessObject
    {
        #region Constructors

        public WebProject()
        {
        }

        public WebProject(global::Cyravex.Business.SelectionTool.Model.Project project) : base((Identifiable)project)
        {
            // A null project is already rejected by the base constructor after the Identifiable
            // cast, so this check does not run for null. FolderId is not set here.
            if (null == project)
            {
                throw new ArgumentNullException(nameof(project));
            }

            CreationTime = project.CreationTime;
            LastWriteTime = project.LastWriteTime;
        }

        #endregion Constructors

        #region Properties

        [DataMember(Name = "creationTime")]
        public DateTime CreationTime
        {
            get;
            set;
        }

        [DataMember(Name = "lastWriteTime")]
        public DateTime LastWriteTime
        {
            get;
            set;
        }

        [DataMember(Name = "folderId")]
        public string FolderId
        {
            get;
            set;
        }

        #endregion Properties
    }
}
