/*
 * A persistent container whose only own state is the ConfigurationOptionsInitialized flag. It
 * stamps its Type both when created and when deserialized, writes the flag in GetObjectData and
 * reads it back only if present.
 */
using Cyravex.Graph;
using System;
using System.Runtime.Serialization;

namespace Cyravex.Business.SelectionTool.Model
{
	[Serializable]
	public class ConfigurationOptionContainer : Identifiable
	{
		public ConfigurationOptionContainer()
		{
			Type = "ConfigurationOptionContainer";
		}

		protected ConfigurationOptionContainer(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			if (info == null)
			{
				throw new ArgumentNullException(nameof(info));
			}
			Type = "ConfigurationOptionContainer";
			// The flag is optional on load: data written without it leaves the property false
			// rather than failing.
			foreach (SerializationEntry entry in info)
			{
				if (entry.Name == "ConfigurationOptionsInitialized")
				{
					ConfigurationOptionsInitialized = info.GetBoolean("ConfigurationOptionsInitialized");
				}
			}
		}

		[Persistent]
		public bool ConfigurationOptionsInitialized { get; set; }

		public override object Clone()
		{
			var clone = new ConfigurationOptionContainer();
			this.CopyPropertiesTo(clone);
			return clone;
		}

		public void Update(object obj)
		{
			var configurationOptionContainer = obj as ConfigurationOptionContainer;
			if (null == configurationOptionContainer)
			{
				throw new ArgumentException("obj is not of type ConfigurationOptionContainer");
			}
			base.Update(obj);
		}

		/// <summary>
		/// The key written here must match the one searched for in the deserialization constructor,
		/// or the flag silently stays false after a round trip.
		/// </summary>
		protected override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException(nameof(info));
			}

			base.GetObjectData(info, context);
			info.AddValue("ConfigurationOptionsInitialized", ConfigurationOptionsInitialized);
		}
	}
}
