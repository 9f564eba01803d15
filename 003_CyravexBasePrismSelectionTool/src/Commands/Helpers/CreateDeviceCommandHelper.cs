/*
 * Chooses a device-creation command for a project and runs it, returning the created device. The
 * product service's SpecificDeviceType property can replace the requested type, and in that case
 * the original id becomes the text id. IPC types, the "OtherDevice" id, requests with an article
 * number and requests without one each go to a different command.
 */
using System;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Business.Services;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;
using Cyravex.Units;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Helpers
{
	public static class CreateDeviceCommandHelper
	{
		#region "private methods"

		private static Device CreateDeviceWithArticle(Project target, string deviceTypeId, string articleMlfb,
			string optionalTextId)
		{
			var solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();
			var command = new CreateDeviceWithSingleArticleCommand
						  {
								  Target = target, 
								  DeviceType = deviceTypeId, 
								  ArticleMlfb = articleMlfb, 
								  OptionalTextId = optionalTextId
						  };
			command.Execute(null);
			return command.CreatedDevice;
		}

		private static Device CreateDeviceWithoutArticle(Project target, string deviceTypeId, string optionalTextId)
		{
			var command = new CreateDeviceCommand
						  {
								  DeviceType = deviceTypeId, 
								  Target = target, 
								  OptionalTextId = optionalTextId
						  };
			command.Execute(null);
			return command.CreatedDevice;
		}
		
		private static Device CreateIpc(Project target, string deviceTypeId, string optionalArticleMlfb)
		{
			var command = new CreateIpcCommand
						  {
								  DeviceType = deviceTypeId, 
								  Target = target
						  };
			// Mlfb is assigned only when an article number was given.
			if (!string.IsNullOrEmpty(optionalArticleMlfb))
			{
				command.Mlfb = optionalArticleMlfb;
			}
			command.Execute(null);
			return command.CreatedDevice;
		}

		private static Device CreateOtherDevice(Project target, string deviceTypeId, string optionalDeviceName)
		{
			// Other devices always use the fixed article "OtherDeviceArticle", and the text id is
			// passed in the name slot.
			return CreateDeviceWithArticle(target, deviceTypeId, "OtherDeviceArticle", optionalDeviceName);
		}


		#endregion

		public static Device ExecuteCreateDeviceCommand(IProductService productService, Project target,
			string deviceTypeId, string optionalArticleMlfb)
		{
			// For example, if "A" has SpecificDeviceType "X", then deviceType is "X" and
			// optionalTextId is "A". If the property is null, deviceType stays "A" and
			// optionalTextId is empty.
			var deviceInfo = GetSpecificDeviceTypeAndTextId(deviceTypeId, productService);

			var deviceType = string.IsNullOrEmpty(deviceInfo.Item1) ? deviceTypeId : deviceInfo.Item1;
			var optionalTextId = deviceInfo.Item2;

			// The IPC test uses the resolved type and comes first, so an IPC goes to CreateIpc
			// even when the id is "OtherDevice".
			if (IpcHelper.IsIpc(productService, deviceType))
			{
				return CreateIpc(target, deviceType, optionalArticleMlfb);
			}

			// This compares the original id, not the resolved type.
			if (deviceTypeId == "OtherDevice")
			{
				return CreateOtherDevice(target, deviceType, optionalTextId);
			}

			// With no article number, control falls through to the article-less command.
			if (!string.IsNullOrEmpty(optionalArticleMlfb))
			{
				//! Simatic S7-400 Slave
				return CreateDeviceWithArticle(target, deviceType, optionalArticleMlfb, optionalTextId);
			}

			{
				//SlaveDpS71500
				return CreateDeviceWithoutArticle(target, deviceType, optionalTextId);
			}
		}

		private static Tuple<string, string> GetSpecificDeviceTypeAndTextId(string deviceTypeId,
			IProductService productService)
		{
			var specificDeviceTypeId =
				productService.GetPropertyValueById(deviceTypeId, "SpecificDeviceType", false);
			
			if (specificDeviceTypeId.IsNull)
			{
				return new Tuple<string, string>(string.Empty, string.Empty);
			}
			
			// Item2 is the original id, which the caller uses as the text id.
			return Tuple.Create(specificDeviceTypeId.AsString(), deviceTypeId);
		}
	}
}
