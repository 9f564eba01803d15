using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.PropertyGrid;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Filters.Tests
{
    /// <summary>
    /// Stands in for the product catalogue database, which this repository does not hold: article
    /// properties, article groups and the article settings of a device family come from the tables
    /// a test gives; any other call fails.
    /// </summary>
    internal class Catalogue : RealProxy
    {
        private readonly Dictionary<string, ValueWithUnit> _properties = new Dictionary<string, ValueWithUnit>();
        private readonly Dictionary<string, string[]> _groups = new Dictionary<string, string[]>();

        public Catalogue() : base(typeof(IProductService))
        {
        }

        public Dictionary<PropertyGridItem, IEnumerable<Condition>> Settings { get; } = new Dictionary<PropertyGridItem, IEnumerable<Condition>>();

        public IProductService Service => (IProductService)GetTransparentProxy();

        public Catalogue Article(string mlfb, params string[] groups)
        {
            _groups[mlfb] = groups;
            return this;
        }

        public Catalogue Property(string mlfb, string key, ValueWithUnit value)
        {
            _properties[mlfb + "|" + key] = value;
            return this;
        }

        public PropertyGridItem Setting(string name, bool numeric = false, params Condition[] conditions)
        {
            var container = new KeyValueContainer<string, object> { Properties = { { PropertyGridItem.ValueSettingName, name } } };
            var item = numeric ? new PropertyGridNumericUpDownItem(container) : new PropertyGridItem(container);
            Settings.Add(item, conditions);
            return item;
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            object result;
            switch (call.MethodName)
            {
                case "GetDeviceFamily":
                    result = new DeviceFamily("Family");
                    break;
                case "GetArticleProperties":
                    result = Settings;
                    break;
                case "GetArticlePropertyValue":
                    ValueWithUnit value;
                    result = _properties.TryGetValue(call.Args[0] + "|" + call.Args[1], out value) ? value : ValueWithUnit.CreateNull(Unit.Number);
                    break;
                case "IsMemberOfArticleGroup":
                    result = GroupsOf((string)call.Args[0]).Contains((string)call.Args[1]);
                    break;
                default:
                    throw new NotSupportedException(call.MethodName);
            }

            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }

        private IEnumerable<string> GroupsOf(string mlfb)
        {
            string[] groups;
            return mlfb != null && _groups.TryGetValue(mlfb, out groups) ? groups : Enumerable.Empty<string>();
        }
    }
}
