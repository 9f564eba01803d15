/*
 * Turns IPC configuration values from a WPF multi-binding into display text, looked up through the
 * text component. The converter parameter, an IpcOptionEnums value, decides what the first bound
 * value must be and which later slots are read. When the second slot holds a Device, it adds a
 * device-type prefix to the text id. Helper methods resolve text from a product type, information
 * options, an option list value or an option group, and fall back to the raw name where no text id
 * exists. A parameter or value shape that the switch does not expect yields null.
 */
namespace Cyravex.SelectionTool.Product.Modules.IpcConfigurator.Converter
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;
  using System.Windows.Data;
  using Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Core;
  using Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ViewModels;
  using Base.Text;
  using Cyravex.Business.ProductDefinition.Model;
  using Cyravex.Business.ProductDefinition.Model.Structure;
  using Cyravex.Business.SelectionTool.Model;
  using ServiceLocation;
  using Text;

  public class IpcOptionTextConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      // Without an IpcOptionEnums parameter the binding target gets null, just as it does when the
      // first value is not yet available.
      if (!(parameter is IpcOptionEnums))
      {
        return null;
      }

      if (values[0] == null)
      {
        return null;
      }

      var parameterString = parameter.ToString();
      // Round-trips the boxed enum through its name to get the typed value.
      var ipcOptionEnum = (IpcOptionEnums)Enum.Parse(typeof(IpcOptionEnums), parameterString);
      var textAppComponent = ServiceLocator.Current.GetInstance<ITextAppComponent>();
      // A missing or non-Device second value gives an empty prefix, so text ids are then looked up
      // without a prefix.
      var textIdPrefix = GetTextPrefixWithDeviceType(values.Length > 1 ? values[1] as Device : null);

      switch (ipcOptionEnum)
      {
      case IpcOptionEnums.ProductTypeNameItem:
        if (values[0] is IProductDefinitionGraph && values[1] is Device)
        {
          return GetIpcTypeText((Device)values[1], values[0] as IProductDefinitionGraph, textIdPrefix, textAppComponent);
        }

        break;

      case IpcOptionEnums.TOtherFeatures:
        if (values[0] is string)
        {
          // A plain string is used as a complete text id, without the device prefix.
          return textAppComponent.GetText(values[0] as string);
        }

        if (values[0] is IList<InformationOption>)
        {
          return this.GetTextFromInformationOption(values[0] as IList<InformationOption>, textIdPrefix, textAppComponent);
        }

        break;

      case IpcOptionEnums.TOptionByOptionItem:
        if (values[0] is OptionListValue)
        {
          return GetTextFromOptionListValue(values[0] as OptionListValue, textIdPrefix, textAppComponent);
        }

        break;

      case IpcOptionEnums.TCardItem:
        // Expects exactly four values: the option at index 0, the product definition graph at
        // index 2 and a fixed-component flag at index 3. A flag that is not a bool counts as
        // false.
        if (values.Length == 4 && values[0] is OptionValue)
        {
          var fixComponent = values[3] is bool && (bool)values[3];
          return this.GetTextFromOptionListValueForGroupHeader(values[0] as OptionValue, values[2] as IProductDefinitionGraph, "{0}", textIdPrefix, fixComponent, textAppComponent);
        }

        break;

      case IpcOptionEnums.OptionsValues:
        if (values.Length == 3 && values[0] is IList<object>)
        {
          // Takes the first entry that is an IpcOptionViewModel with IsSelected set, skipping
          // entries of any other type.
          var selectedIpcOption = (values[0] as IList<object>)
            .FirstOrDefault(optionListValue =>
            {
              var viewModel = optionListValue as IpcOptionViewModel;
              return viewModel != null && viewModel.IsSelected;
            }) as IpcOptionViewModel;

          var paramText = selectedIpcOption == null ? null : GetTextFromOptionListValue(selectedIpcOption.Option, textIdPrefix, textAppComponent);
          if (paramText == null)
          {
            return null;
          }

          // Removes CR-LF line breaks so the selected option's text shows on a single line.
          return paramText.Replace("\r\n", string.Empty);
        }

        break;

      default:
        return null;
      }

      return null;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      // The converter works one way only; a two-way binding through it throws.
      throw new NotSupportedException();
    }

    private static object GetIpcTypeText(Device device, IProductDefinitionGraph ipcTypeStructure, string textIdPrefix, ITextAppComponent textService)
    {
      var productTypeStructure = ipcTypeStructure.GetSelectedProductType();
      if (null == device)
      {
        return null;
      }

      return textService.GetText(textIdPrefix + productTypeStructure.TextId);
    }

    private string GetTextFromInformationOption(IList<InformationOption> informationOptions, string textIdPrefix, ITextAppComponent textAppComponent)
    {
      if (informationOptions == null)
      {
        return null;
      }

      if (!informationOptions.Any())
      {
        return null;
      }

      // Each option's text is resolved separately and the results are joined with newlines; an
      // empty list returns null rather than an empty string.
      return string.Join("\n", informationOptions.Select(informationOption => textAppComponent.GetText(textIdPrefix + informationOption.TextId)));
    }

    private static string GetTextFromOptionListValue(OptionListValue value, string textIdPrefix, ITextAppComponent textAppComponent)
    {
      if (null == value)
      {
        return null;
      }

      var textId = value.TextId;
      // For device type id A1 and text id Speed, the lookup key becomes
      // ConfigurationWizard.Ipc.A1.Speed.
      var textIdFromStructure = textIdPrefix + textId;
      if (!string.IsNullOrEmpty(textId))
      {
        return textAppComponent.GetText(textIdFromStructure);
      }

      // An option with no text id shows its raw name instead of a looked-up text.
      return value.Name;
    }

    private string GetTextFromOptionListValueForGroupHeader(OptionValue value, IProductDefinitionGraph ipcTypeGraph, string formatString, string textIdPrefix, bool fixComponent, ITextAppComponent textAppComponent)
    {
      if (fixComponent)
      {
        // A fixed component always shows one shared text, whatever the option or its group.
        return string.Format(formatString, textAppComponent.GetText("IPC.Option.FixIpcContent"));
      }

      // The header names the option's group. With no group, or a group with no text id, the
      // option's own name is shown instead.
      var group = ipcTypeGraph.GetGroup(value);
      if (null == group)
      {
        return string.Format(formatString, value.Name);
      }

      var textId = group.TextId;
      var textIdFromStructure = textIdPrefix + textId;
      if (!string.IsNullOrEmpty(textId))
      {
        return string.Format(formatString, textAppComponent.GetText(textIdFromStructure));
      }

      return string.Format(formatString, value.Name);
    }

    private static string GetTextPrefix()
    {
      return "ConfigurationWizard.Ipc.";
    }

    private static string GetTextPrefixWithDeviceType(Device device)
    {
      if (null == device)
      {
        return string.Empty;
      }

      return GetTextPrefix() + device.DeviceTypeId + ".";
    }
  }
}
