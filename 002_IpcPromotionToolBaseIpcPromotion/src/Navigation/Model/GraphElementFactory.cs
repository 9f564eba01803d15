/*
 * Supplies, for each navigation type, a function that builds the element from a flat property
 * dictionary. Each function reads only the keys its type's constructor needs and turns loosely
 * typed values into string, int or bool. Types this method doesn't know are rejected with a
 * NavigationGraphException.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Cyravex.FrameworkExtension.Graph;
using Cyravex.Graph;

namespace IpcPromotionTool.Base.IpcPromotionTool.Navigation.Model
{
    public class GraphElementFactory : GraphElementFactoryBase
    {
        public GraphElementFactory(Type type, IEnumerable<PropertyInfo> setableProperties)
            : base(type, setableProperties) { }

        /// <summary>
        /// The "GroupId" key must be present, because the dictionary indexer throws on a missing
        /// key, and its value must be a string for the cast to succeed.
        /// </summary>
        private static string GetGroupIdProperty(IDictionary<string, object> properties)
        {
            return (string) properties["GroupId"];
        }

        private static bool GetIsHeadquaterAllowedProperty(IDictionary<string, object> properties)
        {
            // Parsing the string form accepts both a stored bool and text: true or "True" give
            // true, while null, "1" or "yes" give false.
            var value = properties["IsHeadquaterAllowed"];
            if (value == null)
                return false;

            bool isHeadquaterAllowed;
            return bool.TryParse(value.ToString(), out isHeadquaterAllowed) && isHeadquaterAllowed;
        }

        private static bool GetIsRegionalAllowedProperty(IDictionary<string, object> properties)
        {
            // Same rule as for IsHeadquaterAllowed: anything that doesn't parse as true yields
            // false.
            var value = properties["IsRegionalAllowed"];
            if (value == null)
                return false;

            bool isRegionalAllowed;
            return bool.TryParse(value.ToString(), out isRegionalAllowed) && isRegionalAllowed;
        }

        private static string GetModuleIdProperty(IDictionary<string, object> properties)
        {
            return (string) properties["ModuleId"];
        }

        private static int GetSortProperty(IDictionary<string, object> properties)
        {
            // The fallback is 0: null or "abc" give 0, while 5 or "12" give 5 and 12.
            var value = properties["Sort"];
            if (value == null)
                return 0;

            int sort;
            if (int.TryParse(value.ToString(), out sort) == false)
                return 0;
            return sort;
        }

        /// <summary>
        /// Types are compared exactly, so a subclass of one of these four types falls through to
        /// the exception.
        /// </summary>
        protected override Func<IDictionary<string, object>, IGraphElement> ResolveConstructorFunc(Type type)
        {
            if (typeof(AppNavigation) == type)
                return (p) => new AppNavigation();

            if (typeof(AppModuleGroup) == type)
                return (p) => new AppModuleGroup(GetGroupIdProperty(p), GetSortProperty(p));

            if (typeof(AppModule) == type)
                return (p) => new AppModule(GetModuleIdProperty(p), GetSortProperty(p), GetIsHeadquaterAllowedProperty(p), GetIsRegionalAllowedProperty(p));

            if (typeof(NavigationAssociation) == type)
                return (p) => new NavigationAssociation();

            throw new NavigationGraphException(string.Format("Unknown navigation element -> {0}", type.Name));
        }
    }
}
