/*
 * Captures the processing triggered by one edited input element. It stamps the local creation time
 * and keeps a growing list of processor loops, whose last entry is the current loop; it can also
 * hold its own copy of the template-group mapping. Dump logs a header with a shortened element
 * name and the time, then every loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Logging;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
using Cyravex.Business.ProductDefinition.Model.Structure;

namespace Cyravex.Business.ProductDefinition.Debugging
{
	public class DebugSnapshot
	{
		private readonly DateTime _creationTimeStamp;

		public DebugSnapshot(InputElement editedElement)
		{
			if (editedElement == null)
			{
				throw new ArgumentNullException("editedElement cannot be null");
			}

			EditedElement = editedElement;
			_creationTimeStamp = DateTime.Now;
			Loops = new List<DebugProcessorLoop>();
		}

		public DateTime CreationTimeStamp
		{
			get { return _creationTimeStamp; }
		}

		/// <summary>
		/// Enumerable.Last throws InvalidOperationException while no loop has been added.
		/// </summary>
		public DebugProcessorLoop CurrentLoop
		{
			get { return Loops.Last(); }
		}

		public InputElement EditedElement { get; private set; }
        
		public List<DebugProcessorLoop> Loops { get; private set; }

		/// <summary>
		/// Stays null until TemplateGroupMappingDeepCopy is called.
		/// </summary>
		public Dictionary<InputElement, List<InputElement>> TemplateGroupMappingList { get; private set; }

		public string ShortName
		{
			get
			{
				if (EditedElement.Name == null)
				{
					return EditedElement.Type;
				}

				// A name longer than 15 characters is cut to 15 plus an ellipsis, so
				// "ConveyorBeltAssembly" becomes "ConveyorBeltAss…". A null name falls back to the
				// element type.
				return EditedElement.Name.Length > 15 ? EditedElement.Name.Substring(0, 15) + "…" : EditedElement.Name;
			}
		}

		public void AddDebugProcessorLoop(DebugProcessorLoop loop)
		{
			Loops.Add(loop);
		}

        public void TemplateGroupMappingDeepCopy(Dictionary<InputElement, List<InputElement>> processorTemplateGroupsMappingList)
        {
            TemplateGroupMappingList = new Dictionary<InputElement, List<InputElement>>();
            foreach (KeyValuePair<InputElement, List<InputElement>> pair in processorTemplateGroupsMappingList)
            {
                // Each list is copied, so later changes to the processor's lists do not show up
                // here; the InputElement keys and entries themselves are shared references.
                this.TemplateGroupMappingList[pair.Key] = new List<InputElement>(pair.Value);
            }
        }

		public void Dump(ILogger logger)
		{
			logger.Info($"Dumping Snapshot: <{ShortName}> ({CreationTimeStamp})", this);

			foreach (var loop in Loops)
			{
				loop.Dump(logger);
			}

			logger.Info(string.Empty, this);
		}
	}
}
