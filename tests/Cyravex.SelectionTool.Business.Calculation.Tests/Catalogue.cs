using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Calculation.Tests
{
    /// <summary>
    /// Stands in for the product catalogue database, which this repository does not hold: article
    /// properties and article groups come from the tables a test gives; any other call fails.
    /// </summary>
    internal class Catalogue : RealProxy
    {
        private readonly Dictionary<string, ValueWithUnit> _properties = new Dictionary<string, ValueWithUnit>();
        private readonly Dictionary<string, string[]> _groups = new Dictionary<string, string[]>();

        private Catalogue() : base(typeof(IProductService))
        {
        }

        public IProductService Service => (IProductService)GetTransparentProxy();

        public static Catalogue Create() => new Catalogue();

        public Catalogue Article(string mlfb, params string[] groups)
        {
            _groups[mlfb] = groups;
            return this;
        }

        public Catalogue Property(string mlfb, string key, double value, Unit unit)
        {
            _properties[mlfb + "|" + key] = ValueWithUnit.Create(value, unit);
            return this;
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var mlfb = (string)call.Args[0];
            object result;
            switch (call.MethodName)
            {
                case "GetArticlePropertyValue":
                    ValueWithUnit value;
                    result = _properties.TryGetValue(mlfb + "|" + call.Args[1], out value) ? value : ValueWithUnit.CreateNull(Unit.Number);
                    break;
                case "IsMemberOfArticleGroup":
                    result = GroupsOf(mlfb).Contains((string)call.Args[1]);
                    break;
                case "GetArticleGroupNames":
                    result = GroupsOf(mlfb);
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
