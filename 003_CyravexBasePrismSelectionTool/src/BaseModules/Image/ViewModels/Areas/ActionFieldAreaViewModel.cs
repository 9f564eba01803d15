/*
 * Turns a list of area properties into a graphic area with no image, which carries only an action
 * field's type, color, usability flag and area name. The constructor reads the properties once.
 * Export returns null or does nothing, refresh does nothing, identifiable lookup throws
 * NotSupportedException, and the area is identified by its name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Windows;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ViewModels.Areas
{
	public class ActionFieldAreaViewModel : GraphicBaseViewModel
	{
		public ActionFieldAreaViewModel(IEnumerable<GraphicAreaProperty> actionFieldProperties, GraphicMetaInfos graphicMetaInfo) : base(graphicMetaInfo)
		{
			DefineActionFieldProperties(actionFieldProperties);
		}

		public string ActionFieldHexColor { get; private set; }

		public ActionFieldsTypes ActionFieldType { get; private set; }

		public string AreaName { get; private set; }

		public bool IsUserUsable { get; private set; }

		private void DefineActionFieldProperties(IEnumerable<GraphicAreaProperty> actionFieldProperties)
		{
			// A null list leaves every property at its default: null strings, the enum's default
			// value and false.
			if (actionFieldProperties == null)
				return;
			foreach (GraphicAreaProperty property in actionFieldProperties.ToList())
			{
				// This is set for every property in the loop, so the area name of the last
				// property in the list wins.
				AreaName = property.AreaName;
				switch (property.PropertyEnum)
				{
					case AreaPropertyKeys.ActionFieldType:
						// Enum.Parse throws for a value that is neither a member name nor a
						// number, and that exception leaves the constructor.
						ActionFieldType = (ActionFieldsTypes) Enum.Parse(typeof (ActionFieldsTypes), property.Value);
						break;
					case AreaPropertyKeys.ActionFieldHexColor:
						ActionFieldHexColor = property.Value;
						break;
					case AreaPropertyKeys.ActionFieldUsable:
						// Convert.ToBoolean accepts "True" or "False" in any letter case. Other
						// text throws FormatException.
						IsUserUsable = Convert.ToBoolean(property.Value);
						break;
				}
			}
		}

		public override string ImageId
		{
			get { return string.Empty; }
		}

		public override IIdentifiable<string> GetIdentifiable()
		{
			throw new NotSupportedException();
		}

		public override object ExportImage(ImageEncoders imageEncoder = ImageEncoders.Png, ImageExportFormats outputFormat = ImageExportFormats.BitmapImage, double resolution = 96)
		{
			return null;
		}

		public override void ExportImageAsync(Action<object> exportCompletedCallBack, ImageEncoders imageEncoder = ImageEncoders.Png, ImageExportFormats outputFormat = ImageExportFormats.BitmapImage, double resolution = 96)
		{
			// No export request needed on action field areas
		}

		public override string GetIdentifierId()
		{
			return AreaName;
		}

		public override void RefreshPresenter()
		{
			// Refreshing an action field area view model has no effect
		}

	}
}
