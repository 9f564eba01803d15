using System;
using System.Collections.Generic;


namespace Cyravex.Business.SelectionTool.Model
{
    /// <summary>
    /// Immutable once built; PortNames is split once in the constructor.
    /// </summary>
    public class SlotInfo
    {
	    #region Properties
		public bool IsCombo { get; }
		public string PortName { get; }
		public IEnumerable<string> PortNames { get; }
		public string PortPrefix { get; }
		public int SlotId { get; }
		#endregion

		#region Loading

		/// <summary>
		/// Constructor used when Loading TreeCfg
		/// </summary>
		/// <param name="slotId">numeric Identifier</param>
		/// <param name="portPrefix">Shared Prefix for Port.Ex: Port 16 and Port 20 share "t3_"</param>
		/// <param name="portName">
		/// Set if IsCombo is true. Use only 1 name to make recognition of composite possible. Ex: For Port 16 
		/// and 20 the Name would be t3_16
		/// </param>
		/// <param name="isCombo">Determines if this can be populated by multiple modules</param>
		/// <param name="portNames">Seperated by | within xml. Every Port that can be populated at this slot, 
		/// in the right order. Ex: For Port 16 and 20 the Names would be t3_16|t3_20</param>
		public SlotInfo(int slotId, string portPrefix, string portName, bool isCombo, string portNames)
		{
			// Checked before any property is assigned, so a rejected combo slot never exists half
			// built.
			if (isCombo && string.IsNullOrEmpty(portName))
			{
				throw new ArgumentException("ComboPort must have PortName");
			}

			SlotId = slotId;
			PortPrefix = portPrefix;
			PortName = portName;
			IsCombo = isCombo;
			// portNames must not be null, because Split is called on it. Example: "t3_16|t3_20"
			// gives two entries in that order, while an empty string gives one empty entry.
			PortNames = portNames.Split(PortNamesSeparator);
		}

		private const char PortNamesSeparator = '|';
		#endregion
	}
}
