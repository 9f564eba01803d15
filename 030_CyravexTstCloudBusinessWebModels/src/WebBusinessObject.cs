/*
 * Gives a flat, serializable view of business objects: id, name, type and a property dictionary,
 * plus source and target ids for associations. Its constructors copy from graph identifiables,
 * associations, folders, projects and project overview items. Each sets Type either from the
 * source object or to a fixed label. ConvertTo picks the matching constructor at run time for an
 * IIdentifiable<string>.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.TstCloud.Business.ProjectionEntities;

namespace Cyravex.TstCloud.Business.Web.Models
{
    [DataContract]
    public class WebBusinessObject
    {
        #region Constructors

        /// <summary>
        /// Only this constructor and the Identifiable and association constructors create
        /// Properties; the folder and project constructors leave it null.
        /// </summary>
        public WebBusinessObject()
        {
            Properties = new Dictionary<string, object>();
        }

        public WebBusinessObject(Identifiable identifiable)
        {
            if (null == identifiable)
            {
                throw new ArgumentNullException(nameof(identifiable));
            }

            Id = identifiable.Id;
            Name = identifiable.Name;
            Type = identifiable.Type;
            // Builds a new dictionary from the source properties, so adding or removing keys here
            // does not change the identifiable's dictionary.
            Properties = new Dictionary<string, object>(identifiable.Properties);
             
            var device = identifiable as Device;

            // Only devices carry a device type id; for any other identifiable,
            // LocalizedDeviceTypeId stays null.
            if (null != device)
            {
                LocalizedDeviceTypeId = device.DeviceTypeId;
            }
        }

        public WebBusinessObject(IdentifiableAssociation identifiableAssociation)
        {
            if (null == identifiableAssociation)
            {
                throw new ArgumentNullException(nameof(identifiableAssociation));
            }

            Id = identifiableAssociation.Id;
            Name = identifiableAssociation.Name;
            Type = identifiableAssociation.Type;
            Properties = new Dictionary<string, object>(identifiableAssociation.Properties);
            // Source and Target are cast to IIdentifiable<string>. An end that does not implement
            // it throws InvalidCastException, and a null end throws NullReferenceException when
            // .Id is read.
            SourceId = ((IIdentifiable<string>)identifiableAssociation.Source).Id;
            TargetId = ((IIdentifiable<string>)identifiableAssociation.Target).Id;
        }

        public WebBusinessObject(Folder folder)
        {
            if (null == folder)
            {
                throw new ArgumentNullException(nameof(folder));
            }

            // The folder name becomes Name and Type gets the fixed label Folder, while Properties,
            // SourceId, TargetId and ParentId stay null.
            Id = folder.Id;
            Name = folder.FolderName;
            Type = "Folder";
        }

        public WebBusinessObject(Project project)
        {
            if (null == project)
            {
                throw new ArgumentNullException(nameof(project));
            }

            // Both project forms get the fixed Type Solution, with the project name as Name.
            Id = project.Id;
            Name = project.ProjectName;
            Type = "Solution";
        }

        public WebBusinessObject(ProjectOverviewItem project)
        {
            if (null == project)
            {
                throw new ArgumentNullException(nameof(project));
            }

            Id = project.Id;
            Name = project.ProjectName;
            Type = "Solution";
        }

        #endregion Constructors

        #region Properties

        [DataMember(Name = "id")]
        public string Id
        {
            get;
            set;
        }

        [DataMember(Name = "name")]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// None of the constructors here set ParentId; it is filled by direct assignment, as in
        /// WebFolder.ConvertFrom.
        /// </summary>
        [DataMember(Name = "parentId")]
        public string ParentId
        {
            get;
            set;
        }

        [DataMember(Name = "properties")]
        public Dictionary<string, object> Properties
        {
            get;
            set;
        }

        [DataMember(Name = "sourceId")]
        public string SourceId
        {
            get;
            set;
        }

        [DataMember(Name = "targetId")]
        public string TargetId
        {
            get;
            set;
        }

        [DataMember(Name = "type")]
        public string Type
        {
            get;
            set;
        }

        [DataMember(Name = "localizedDeviceTypeId")]
        public string LocalizedDeviceTypeId
        {
            get;
            set;
        }

        #endregion Properties

        #region Methods

        public static WebBusinessObject ConvertTo(IIdentifiable<string> businessObject)
        {
            if (null == businessObject)
            {
                // Null input gives null rather than an exception.
                return null;
            }

            // The association test comes first, so an object that matches both types is converted
            // with its source and target ids.
            var identifiableAssociation = businessObject as IdentifiableAssociation;

            if (null != identifiableAssociation)
            {
                return new WebBusinessObject(identifiableAssociation);
            }

            var identifiable = businessObject as Identifiable;

            if (null != identifiable)
            {
                return new WebBusinessObject(identifiable);
            }

            // Any other IIdentifiable<string> implementation throws.
            throw new Exception("business object could not to be converted.");
        }
        #endregion
    }
}
