/*
 * Models one node of a configuration wizard's navigation tree for data-contract serialization:
 * each node holds an id, a display name, an error flag and its child nodes. The two ways to copy a
 * node go to different depths. The copy constructor shares the source's Children list, while Clone
 * gives the copy its own list that holds the same child objects.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Cyravex.TstCloud.Business.Web.Models.DeviceConfig
{
    [DataContract]
    public class WebConfigurationWizardNavigationObject
    {
        public WebConfigurationWizardNavigationObject()
        {
            // Starts every node built this way with an empty, non-null child list, so callers can
            // add children straight away.
            Children = new List<WebConfigurationWizardNavigationObject>();
        }

        public WebConfigurationWizardNavigationObject(WebConfigurationWizardNavigationObject configurationWizardNavigationObject)
        {
            Id = configurationWizardNavigationObject.Id;
            PageHasErrors = configurationWizardNavigationObject.PageHasErrors;
            LocalizedName = configurationWizardNavigationObject.LocalizedName;
            // This assigns the same list instance, so adding or removing a child through either
            // object changes both.
            Children = configurationWizardNavigationObject.Children;
        }

        [DataMember(Name = "children")]
        public IList<WebConfigurationWizardNavigationObject> Children { get; set; }
        
        [DataMember(Name = "id")]
        public string Id { get; set; }

        [DataMember(Name = "localizedName")]
        public string LocalizedName { get; set; }

        [DataMember(Name = "pageHasErrors")]
        public bool PageHasErrors { get; set; }

        public WebConfigurationWizardNavigationObject Clone()
        {
            // This is a one-level copy: the new list can be changed on its own, but the child
            // nodes inside it are still shared. The List constructor throws if Children is null.
            var copy = new WebConfigurationWizardNavigationObject
            {
                Id = Id, LocalizedName = LocalizedName, PageHasErrors = PageHasErrors, Children = new List<WebConfigurationWizardNavigationObject>(Children)
            };
            return copy;
        }
    }
}
