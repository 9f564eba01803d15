/*
 * Property attribute that only records a list name. It creates no view model, unlike the option
 * attributes.
 */
using System;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class UserSelectionListAttribute : Attribute
    {
        public UserSelectionListAttribute(string listName)
        {
            ListName = listName;
        }

        public string ListName { get; set; }
    }
}
