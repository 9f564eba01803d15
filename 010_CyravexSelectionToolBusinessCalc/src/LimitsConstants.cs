/*
 * Holds dotted string keys as public constants: limit values, property data, load-group and
 * power-segment tables, safety, motion and detail-view groups, plus the plain values "Yes" and
 * "No". The struct declares nothing but constants, so it carries no instance data and callers
 * refer to LimitsConstants.Name. Because the values are public const, each one is compiled into
 * every referencing assembly. A changed string therefore takes effect only after those consumers
 * are rebuilt.
 */
namespace Cyravex.SelectionTool.Business.Calculation
{
    public struct LimitsConstants
    {
        /// <summary>
        /// Most keys start with "Limits.", but Slot in this block uses a different prefix, so any
        /// filter on "Limits." would not include it.
        /// </summary>
        public const string Mlfb = "Limits.OrderNumber";
        public const string ModuleDescription = "Limits.ModuleDescription";
        public const string Slot = "MDC.CO.Slot";
        public const string Device = "Limits.Device";
        public const string LoadGroup = "Limits.Loadgroup";
        public const string PowerSegments = "Limits.Powersegments";
        public const string CurrentConsumptionSumColumn = "Limits.CurrentConsumptionSumColumn";
        public const string CurrentConsumptionNominal = "Limits.CurrentConsumptionNominal";
        public const string CurrentConsumptionMax = "Limits.CurrentConsumptionMax";
        public const string SumCurrent = "Limits.SumCurrent";

        // Property data
        public const string LimitsMaxText = "Limits.MaximumText";
        /// <summary>
        /// The property-data keys reuse the "Limits." prefix. LimitsBackplaneBusCurrent has the
        /// same value as DetailedLimitsBackplaneBusCurrent, so at runtime the two names give the
        /// same key.
        /// </summary>
        public const string LimitsCurrentText = "Limits.CurrentText";
        public const string LimitsBackplaneBusCurrentSource = "Limits.BackplaneBusCurrentSource";
        public const string LimitsBackplaneBusCurrent = "Limits.BackplaneBusCurrent";
        public const string LimitsParametersCurrent = "Limits.Parameters.Current";
        public const string LimitsDigitalInput = "Limits.DigitalInput";
        public const string LimitsDigitalOutput = "Limits.DigitalOutput";
        public const string LimitsAnalogInput = "Limits.AnalogInput";
        public const string LimitsAnalogOutput = "Limits.AnalogOutput";
        public const string LimitsWeightCurrent = "Limits.Weight.Current";

        /// <summary>
        /// Each Max key is its signal-count key above with Max inserted after "Limits.".
        /// </summary>
        public const string LimitsMaxDigitalInput = "Limits.MaxDigitalInput";
        public const string LimitsMaxDigitalOutput = "Limits.MaxDigitalOutput";
        public const string LimitsMaxAnalogInput = "Limits.MaxAnalogInput";
        public const string LimitsMaxAnalogOutput = "Limits.MaxAnalogOutput";

        /// <summary>
        /// LimitsAdressSpace holds the same string as DetailedLimitsAdressSpace. The In/Out keys
        /// below use separate AdressSpaceIn and AdressSpaceOut segments.
        /// </summary>
        public const string LimitsAdressSpace = "Limits.AdressSpace";

        /// <summary>
        /// Each direction has a Max key and a Current key that differ only in the last segment.
        /// Several later pairs repeat this naming pattern.
        /// </summary>
        public const string LimitsAdressSpaceInMax = "Limits.AdressSpaceIn.Max";
        public const string LimitsAdressSpaceInCurrent = "Limits.AdressSpaceIn.Current";
        public const string LimitsAdressSpaceOutMax = "Limits.AdressSpaceOut.Max";
        public const string LimitsAdressSpaceOutCurrent = "Limits.AdressSpaceOut.Current";

        /// <summary>
        /// LimitsModuleCountMax and LimitsModuleCountCurrent both extend "Limits.ModuleCount", the
        /// value of DetailedLimitsModuleCount, so the detail key is the shared prefix of both.
        /// </summary>
        public const string LimitsModuleCountMax = "Limits.ModuleCount.Max";

        // Online-Verwendung
        public const string LimitsModuleCountCurrent = "Limits.ModuleCount.Current";

        /// <summary>
        /// Bus width, bus current and bus power each come as a Max/Current pair. The two
        /// bus-current keys extend the string held by LimitsBackplaneBusCurrent.
        /// </summary>
        public const string LimitsBackplaneBusWidthMax = "Limits.BackplaneBusWidth.Max";
        public const string LimitsBackplaneBusWidthCurrent = "Limits.BackplaneBusWidth.Current";
        public const string LimitsBackplaneBusCurrentCurrent = "Limits.BackplaneBusCurrent.Current";
        public const string LimitsBackplaneBusCurrentMax = "Limits.BackplaneBusCurrent.Max";
        public const string LimitsBackplaneBusPowerCurrent = "Limits.BackplaneBusPower.Current";
        public const string LimitsBackplaneBusPowerMax = "Limits.BackplaneBusPower.Max";

        /// <summary>
        /// Height, width and depth extend "Limits.DeviceDimension.". The modules width uses its own
        /// DeviceDimensionModules segment, so it does not start with "Limits.DeviceDimension."
        /// including the dot.
        /// </summary>
        public const string LimitsDeviceDimensionHeight = "Limits.DeviceDimension.Height";
        public const string LimitsDeviceDimensionWidth = "Limits.DeviceDimension.Width";
        public const string LimitsDeviceDimensionDepth = "Limits.DeviceDimension.Depth";
        public const string LimitsDeviceDimensionModulesWidth = "Limits.DeviceDimensionModules.Width";

        /// <summary>
        /// The flag constant's value reads ConfigurationControlsFlag although its name says
        /// Options, so searches by name and by value find different text.
        /// </summary>
        public const string LimitsConfigurationOptionsFlag = "Limits.ConfigurationControlsFlag";
        public const string LimitsConfigurationOptionsWarning = "Limits.ConfigurationOptions.Warning";
        public const string LimitsConfigurationOptionsSelected = "Limits.ConfigurationOptionsSelected";
        public const string LimitsConfigurationOptionsSelectedModules = "Limits.ConfigurationOptionsSelectedModules";

        /// <summary>
        /// siehe BL-6604 Als konstanten wurden sie in der MDC Integration für manche Tech-Objecte verwendet. siehe MLFB 6ES71335HF000AA0  Virtuellen Antrieb
        /// </summary>
        public const string LimitsConfigurationOptionsYes = "Yes";

        /// <summary>
        /// siehe BL-6604 Als konstanten wurden sie in der MDC Integration für manche Tech-Objecte verwendet. siehe MLFB 6ES71335HF000AA0  Virtuellen Antrieb
        /// </summary>
        public const string LimitsConfigurationOptionsNo = "No";

        /// <summary>
        /// Counter : Anzahl der angeschlossenen Lastgruppen
        /// </summary>
        public const string LimitsLoadGroupTableCount = "Limits.LoadGroupTable.Count";
        /// <summary>
        /// double
        /// ConcurrencyFactor : gleichzeitigkeitsfaktor
        /// </summary>
        public const string LimitsLoadGroupTableConcurrencyFactor = "Limits.LoadGroupTable.ConcurrencyFactor";
        /// <summary>
        /// double
        /// Current : Stromversorgungsstrom
        /// </summary>
        public const string LimitsLoadGroupTableCurrent = "Limits.LoadGroupTable.Current";

        /// <summary>
        /// ≤ 10
        ///
        /// Max : Spezifizierung des strommäßigen Limits für die Stromversorgung.
        /// </summary>
        public const string LimitsLoadGroupTableMax = "Limits.LoadGroupTable.Max";

        /// <summary>
        /// Anzeigetext, wenn das Rack in keiner Lastgruppe ist, die an einer Spannungsversorgung hängt.
        /// </summary>
        public const string LimitsLoadGroupTableAdviceNoLoadGroup = "Limits.LoadGroupTable.AdviceNoLoadGroup";

        /// <summary>
        /// PowerSegmentsTable
        /// </summary>
        public const string LimitsPowerSegmentsTableCurrent = "Limits.PowerSegmentsTable.Current";

        /// <summary>
        /// PowerSegmentsTable
        /// </summary>
        public const string LimitsPowerSegmentsTableMax = "Limits.PowerSegmentsTable.Max";

        /// <summary>
        /// Strom
        ///
        /// Current : Stromaufnahme am N-Bus
        /// </summary>
        public const string LimitsLoadPowerCurrent = "Limits.LoadPower.Current";

        /// <summary>
        /// Strom
        /// Max : Spezifizierung des strommäßigen Limits am N-Bus
        /// </summary>
        public const string LimitsLoadPowerMax = "Limits.LoadPower.Max";

        /// <summary>
        /// PowerLoss has only a Typic key and no Max/Current pair. DetailedLimitsPowerLoss holds
        /// its prefix.
        /// </summary>
        public const string LimitsPowerLossTypic = "Limits.PowerLoss.Typic";

        /// <summary>
        /// Version 5.8 1259
        /// </summary>
        public const string LimitsPowerSegments = "Limist.PowerSegments";

        /// <summary>
        /// Version 5.8 1249
        /// </summary>
        public const string LimitsPowerSegmentTableCount = "Limits.Powersegment";

        /// <summary>
        /// Version 5.8 1219
        /// </summary>
        public const string LimitsPowerSegmentTableAdviceNoLoadGroup = "Limits.PowerSegmentTableAdviceNoPowerSegment";

        /// <summary>
        /// double
        /// 
        /// Current : Stromversorgungsstrom
        /// </summary>
        public const string LimitsPowerSupplyCurrentCurrent = "Limits.PowerSupplyCurrent.Current";

        /// <summary>
        /// ≤ 12
        /// 
        /// Max : Spezifizierung des strommäßigen Limits für die Stromversorgung.
        /// </summary>
        public const string LimitsPowerSupplyCurrentMax = "Limits.PowerSupplyCurrent.Max";

        /// <summary>
        /// The reference-data address space follows the Max/Current pattern. DataUpdateTime below
        /// has only a Current key.
        /// </summary>
        public const string LimitsReferenceDataAdressSpaceMax = "Limits.ReferenceDataAdressSpace.Max";
        public const string LimitsReferenceDataAdressSpaceCurrent = "Limits.ReferenceDataAdressSpace.Current";

        public const string LimitsDataUpdateTime = "Limits.DataUpdateTime.Current";

        /// <summary>
        /// These three hold the same strings as the matching DetailedLimitsLoadGroupCurrent keys,
        /// one to one. The plain key is also a string prefix of the 400V and 500V keys, so a bare
        /// StartsWith check on it matches all three.
        /// </summary>
        public const string LimitsLoadGroupCurrent = "Limits.LoadGroupCurrent";
        public const string LimitsLoadGroupCurrent400V = "Limits.LoadGroupCurrent400V";
        public const string LimitsLoadGroupCurrent500V = "Limits.LoadGroupCurrent500V";

        /// <summary>
        /// Strom
        /// Current : Stromaufnahme am L1-Bus,im aktuellen Konfigurationszustand des Racks/der Station
        /// </summary>
        public const string LimitsCurrentL1Current = "Limits.CurrentL1.Current";

        /// <summary>
        ///  ≤ 10 A
        /// Max : Spezifizierung des strommäßigen Limits am L1-Bus
        /// </summary>
        public const string LimitsCurrentL1Max = "Limits.CurrentL1.Max";

        /// <summary>
        /// Array of Loadgroups
        /// 
        /// LoadGroup : Lastgruppe 2.Leistungsbus 
        /// </summary>
        public const string LimitsCurrentL2LoadGroup = "Limits.CurrentL2.LoadGroup";

        /// <summary>
        /// double
        /// Current : Stromaufnahme des Lastgruppe 2
        /// </summary>
        public const string LimitsCurrentL2Current = "Limits.CurrentL2.Current";

        /// <summary>
        /// ≤ 30 A
        /// Max Spezifizierung des strommäßigen Limits am L2-Bus
        /// </summary>
        public const string LimitsCurrentL2Max = "Limits.CurrentL2.Max";

        /// <summary>
        /// I/0-Signale
        /// </summary>
        public const string LimitsInputOutputSignals = "Limits.InputOutputSignals";

        /// <summary>
        /// Next to the name key, the Current/Max pair extends "Limits.ExtensionRackCount", the
        /// value of DetailedLimitsExtensionRackCount.
        /// </summary>
        public const string LimitsExtensionRackName = "Limits.ExtensionRackName";
        public const string LimitsExtensionRackCountCurrent = "Limits.ExtensionRackCount.Current";
        public const string LimitsExtensionRackCountMax = "Limits.ExtensionRackCount.Max";

        /// <summary>
        /// Wichtiger Hinweise:
        /// Diese Limits nicht mehr berechnen. Nur noch die typischen Werte anzeigen. 
        /// Berechnung der MotionCpu selbst überlassen.
        /// </summary>
        public const string LimitsMotionCpuLoadTypic = "Limits.MotionCpuLoad.Typic";

        /// <summary>
        /// Wichtiger Hinweise:
        /// Diese Limits nicht mehr berechnen. Nur noch die typischen Werte anzeigen. 
        /// Berechnung der MotionCpu selbst überlassen.
        /// </summary>
        public const string LimitsMotionProcessingTimeTypic = "Limits.MotionProcessingTime.Typic";

        /// <summary>
        /// The value of LimitsSumCurrentConsumption is "Limits.LimitsSumCurrentConsumption", with
        /// the word Limits twice. Take keys from the constants rather than retyping them from the
        /// names.
        /// </summary>
        public const string LimitsCurrentConsumption = "Limits.CurrentConsumption";
        public const string LimitsSumCurrentConsumption = "Limits.LimitsSumCurrentConsumption";

        // Safety
        public const string LimitsSafetyReactionTimeMax = "Limits.SafetyReactionTime.Max";
        /// <summary>
        /// Each safety key extends the string of LimitsSafetyReactionTime with one more segment:
        /// max, total max, max input, max output, bus time, CPU runtime or unit.
        /// </summary>
        public const string LimitsSafetyReactionTime = "Limits.SafetyReactionTime";
        public const string LimitsSafetyReactionUnit = "Limits.SafetyReactionTime.Unit";
        public const string LimitsSafetyReactionTotalMax = "Limits.SafetyReactionTime.TotalMax";
        public const string LimitsSafetyReactionTimeMaxInput = "Limits.SafetyReactionTime.MaxInput";
        public const string LimitsSafetyReactionTimeMaxOutput = "Limits.SafetyReactionTime.MaxOutput";
        public const string LimitsSafetyReactionTimeBustime = "Limits.SafetyReactionTime.Bustime";
        public const string LimitsSafetyReactionTimeCpuRuntime = "Limits.SafetyReactionTime.CpuRuntime";
        // Graph Detailfenster

        public const string DetailedLimitsWeigth = "Limits.Weight";

        /// <summary>
        /// Most detail-view keys here are the shared prefix of the Current, Max or Typic keys
        /// above. For example, "Limits.DeviceDimension" starts the height, width and depth keys,
        /// and "Limits.CurrentL1" starts CurrentL1.Current and CurrentL1.Max. This holds even where
        /// the constant name differs, as with DetailedLimitsWeigth and "Limits.Weight.Current".
        /// </summary>
        public const string DetailedLimitsDeviceDimension = "Limits.DeviceDimension";
        public const string DetailedLimitsPowerLoss = "Limits.PowerLoss";
        public const string DetailedLimitsAdressSpace = "Limits.AdressSpace";
        public const string DetailedLimitsModuleCount = "Limits.ModuleCount";
        public const string DetailedLimitsInputOutputSignals = "Limits.InputOutputSignals";
        public const string DetailedLimitsBackplaneBusCurrent = "Limits.BackplaneBusCurrent";
        public const string DetailedLimitsBackplaneBusWidth = "Limits.BackplaneBusWidth";

        public const string DetailedLimitsPowerSupplyCurrent = "Limits.PowerSupplyCurrent";
        /// <summary>
        /// This has the same string as LimitsPowerSegments. PowerSegments and
        /// LimitsPowerSegmentTableCount hold different strings, so the three are not
        /// interchangeable.
        /// </summary>
        public const string DetailedLimitsPowerSegments = "Limist.PowerSegments";

        public const string DetailedLimitsCurrentL1 = "Limits.CurrentL1";

        public const string DetailedLimitsCurrentL2 = "Limits.CurrentL2";

        public const string DetailedLimitsLoadGroupCurrent = "Limits.LoadGroupCurrent";
        public const string DetailedLimitsLoadGroupCurrent400V = "Limits.LoadGroupCurrent400V";
        public const string DetailedLimitsLoadGroupCurrent500V = "Limits.LoadGroupCurrent500V";

        /// <summary>
        /// These combined input/output keys have no Max/Current keys of their own. The per-signal
        /// keys above use the separate LimitsDigitalInput and LimitsMaxDigitalInput style.
        /// </summary>
        public const string DetailedLimitsDigitalInputsOutputs = "Limits.DigitalInputsOutputs";
        public const string DetailedLimitsAnalogInputsOutputs = "Limits.AnalogInputsOutputs";
        public const string DetailedLimitsExtensionRackCount = "Limits.ExtensionRackCount";
        /// <summary>
        /// LimitsMotionCpuLoad is a prefix of LimitsMotionCpuLoadTypic, which in turn prefixes
        /// MotionCpuLoad and MotionPercent. MotionCommunication and MotionSum extend the value of
        /// Motion instead.
        /// </summary>
        public const string LimitsMotionCpuLoad = "Limits.MotionCpuLoad";
        /// <summary>
        /// These two values have no "Limits." prefix, so no grouping by that prefix includes them.
        /// </summary>
        public const string PowerOutputModulesDerating = "PowerOutputModulesDerating";
        public const string MaxPowerCapacity = "MaxPowerCapacity";
        public const string Motion = "Limits.Motion";
        public const string MotionCpuLoad = "Limits.MotionCpuLoad.Typic.Load";
        public const string MotionPercent = "Limits.MotionCpuLoad.Typic.Percent";
        public const string MotionCommunication = "Limits.Motion.Communictation";
        public const string MotionSum = "Limits.Motion.Sum";
    }
}
