/*
 * Reads the MLFB configuration rules for one device type from that type's device XML. The public
 * overload resolves the file from the family and type names, the reader overload keeps only
 * Context elements whose Type is "AssistentMlfbConfigurator", and the element overload walks
 * MlfbConfigurations, then MlfbConfiguration, then conditions to build the results. The nested
 * constant structs follow the same nesting and supply every element and attribute name used in
 * those queries. The result is a fully built list, so the XML is read once per call and nothing is
 * deferred.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific.IPC;

namespace Cyravex.SelectionTool.Platform.Data.XmlService
{
	public static class AssistentMlfbConfiguratorXmlHelper
	{
		public struct AssistentMlfbConfigurator
		{
			public const string Context = "Context";
			public const string Type = "Type";
			public const string ElementName = "AssistentMlfbConfigurator";

			public struct Elements
			{
				public struct MlfbConfigurations
				{
					public const string ElementName = "MlfbConfigurations";

					public struct MlfbConfiguration
					{
						public const string ElementName = "MlfbConfiguration";

						public struct Attributes
						{
							public const string Priority = "Priority";
							public const string MlfbValue = "MlfbValue";
							public const string MlfbPosition = "MlfbPosition";
						}

						public struct MlfbConfigurationConditions
						{
							public const string ElementName = "MlfbConfigurationConditions";

							public struct MlfbConfigurationCondition
							{
								public const string ElementName = "MlfbConfigurationCondition";

								public struct Attributes
								{
									public const string SelectionTypeId = "SelectionTypeId";
									public const string Value = "Value";
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Dereferences deviceType.DeviceFamily directly, so the device type must already belong to
		/// a family before this is called.
		/// </summary>
		public static IEnumerable<MlfbConfiguration> DeserializeAssistentMlfbConfiguration(DeviceType deviceType)
		{
			var deviceFamilyName = deviceType.DeviceFamily.Name;
			var deviceTypeName = deviceType.Name;
			var xmlReader = XmlService.GetXmlReader(XmlService.GetXmlFilePathByDeviceType(deviceFamilyName, deviceTypeName));
			return DeserializeAssistentMlfbConfiguration(xmlReader);
		}

		private static IEnumerable<MlfbConfiguration> DeserializeAssistentMlfbConfiguration(XmlTextReader xmlReader)
		{
			// Descendants finds Context elements at any depth, not only under the root. A Context
			// without a Type attribute makes .Value throw here, because the attribute is not
			// null-checked.
			var results =
				XElement.Load(xmlReader)
					.Descendants(AssistentMlfbConfigurator.Context)
					.Where(el => el.Attribute(AssistentMlfbConfigurator.Type).Value == "AssistentMlfbConfigurator");

			return DeserializeAssistentMlfbConfiguration(results);
		}

		private static IEnumerable<MlfbConfiguration> DeserializeAssistentMlfbConfiguration(
			IEnumerable<XElement> assistentMlfConfigurations)
		{
			var mlfbConfigurations = new List<MlfbConfiguration>();

			foreach (var contextElement in assistentMlfConfigurations)
			{
				// Descendants is used at each level, so configurations and conditions are matched
				// wherever they sit below their parent element, not only as direct children.
				foreach (var xContextElement in contextElement.Descendants(AssistentMlfbConfigurator.Elements.MlfbConfigurations.ElementName))
				{
					foreach (
						var mlfbConfigurationElement in
							xContextElement.Descendants(
								AssistentMlfbConfigurator.Elements.MlfbConfigurations.MlfbConfiguration.ElementName))
					{
						// A configuration with no MlfbConfigurationConditions element keeps this
						// empty list and is still added.
						var mlfbConfigurationConditions = new List<MlfbConfigurationCondition>();

						foreach (var mlfbConfigurationConditionsElement in mlfbConfigurationElement
							.Descendants(AssistentMlfbConfigurator.Elements.MlfbConfigurations.MlfbConfiguration.MlfbConfigurationConditions.ElementName))
						{
							// Each pass replaces the list rather than appending to it. With
							// several conditions containers under one configuration, only the
							// conditions of the last one are kept.
							mlfbConfigurationConditions =
								mlfbConfigurationConditionsElement
									.Descendants(
										AssistentMlfbConfigurator.Elements.MlfbConfigurations.MlfbConfiguration.MlfbConfigurationConditions.MlfbConfigurationCondition.ElementName)
									.Select(mlfbConfigurationCondition => new MlfbConfigurationCondition(mlfbConfigurationCondition.Attribute(AssistentMlfbConfigurator.Elements.MlfbConfigurations.MlfbConfiguration.MlfbConfigurationConditions.MlfbConfigurationCondition.Attributes.SelectionTypeId).Value, mlfbConfigurationCondition.Attribute(AssistentMlfbConfigurator.Elements.MlfbConfigurations.MlfbConfiguration.MlfbConfigurationConditions.MlfbConfigurationCondition.Attributes.Value).Value))
									.ToList();
						}

						// Priority and MlfbPosition go through int.Parse, so a missing or
						// non-numeric value throws and nothing catches it here. For example,
						// Priority="2" MlfbPosition="7" yields 2 and 7, while MlfbValue is taken
						// as raw text.
						mlfbConfigurations.Add(new MlfbConfiguration(
							int.Parse(mlfbConfigurationElement.Attribute(AssistentMlfbConfigurator.Elements.MlfbConfigurations.MlfbConfiguration.Attributes.Priority).Value),
							mlfbConfigurationElement.Attribute(AssistentMlfbConfigurator.Elements.MlfbConfigurations.MlfbConfiguration.Attributes.MlfbValue).Value,
							int.Parse(mlfbConfigurationElement.Attribute(AssistentMlfbConfigurator.Elements.MlfbConfigurations.MlfbConfiguration.Attributes.MlfbPosition).Value),
							mlfbConfigurationConditions));
					}
				}
			}

			return mlfbConfigurations;
		}
	}
}
