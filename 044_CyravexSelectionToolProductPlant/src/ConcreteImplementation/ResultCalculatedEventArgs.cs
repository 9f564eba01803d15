/*
 * Event data that carries one calculated plant configurator result; the constructor sets it and
 * the setter is private to this class.
 */
using System;
using Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation
{
  public class ResultCalculatedEventArgs : EventArgs
  {
    public ResultCalculatedEventArgs(PlantConfiguratorResult result)
    {
      Result = result;
    }

    public PlantConfiguratorResult Result { get; private set; }
  }
}
