/*
 * Holds one main module's Mlfb string together with the strings of its accessories, both freely
 * settable.
 */
using System.Collections.Generic;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Builder
{
    public class MainModule
    {
        public IEnumerable<string> Accessories
        {
            get;
            set;
        }

        public string Mlfb
        {
            get;
            set;
        }
    }
}
