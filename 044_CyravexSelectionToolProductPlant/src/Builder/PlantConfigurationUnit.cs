/*
 * Holds one named unit of a plant configuration, with its count and the main modules added to it,
 * and works out which system the unit belongs to. AddModule records each module's Mlfb together
 * with its accessories. GetDeviceType then asks the product service about every recorded module
 * and classifies the whole unit from the answers.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Specific.DeviceCreation;
using Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Builder
{
    internal class PlantConfigurationUnit : IPlantConfigurationUnit
    {
        public PlantConfigurationUnit(string name, int count)
        {
            Name = name;
            Count = count;
            Modules = new List<MainModule>();
        }

        public int Count { get; }

        public List<MainModule> Modules { get; }

        public string Name { get; }

        public void AddModule(string mlfb, IEnumerable<string> accessories)
        {
            // Accessories are stored sorted through OrderBy, which throws ArgumentNullException
            // when accessories is null.
            Modules.Add(new MainModule {Mlfb = mlfb, Accessories = accessories.OrderBy(acc => acc)});
        }

        public string GetDeviceType(Cyravex.Business.SelectionTool.Services.IProductService productService)
        {
            var isInterface = false;
            var perifType = Constants.System.PeripheryNone;

            foreach (var mlfb in Modules.Select(m => m.Mlfb))
            {
                var et200Sp = productService.IsMemberOfDeviceType(mlfb, "ET200_SP");
                var et200Mp = productService.IsMemberOfDeviceType(mlfb, "ET200_MP");
                
                isInterface |= productService.IsMemberOfArticleGroup(mlfb, "Interfacemodule");

                // Each module must belong to exactly one of the two device types. A module in
                // both, or in neither, is rejected.
                if (et200Mp == et200Sp)
                {
                    throw new PlantConfiguratorException($"Module not supported {mlfb}.");
                }

                var currentPerifType = et200Sp ? Constants.System.PeripheryInsideEt200Sp : Constants.System.PeripheryInsideEt200Mp;

                // Once the first module fixes the type, any later module of the other type throws.
                // For example, an SP module followed by an MP module fails here.
                if (Constants.System.PeripheryNone != perifType && perifType != currentPerifType)
                {
                    throw new PlantConfiguratorException("Multiple Device Types found.");
                }

                perifType = currentPerifType;
            }

            // Example: two MP modules, neither in Interfacemodule, yield ControlS71500. If either
            // of them is an interface module, the result stays PeripheryInsideEt200Mp. With no
            // modules the loop never runs and PeripheryNone is returned.
            return !isInterface && perifType == Constants.System.PeripheryInsideEt200Mp
                ? Constants.System.ControlS71500
                : perifType;
        }
    }
}
