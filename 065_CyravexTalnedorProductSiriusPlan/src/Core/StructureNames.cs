namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core
{
    /// <summary>
    /// The names used in the configurators.
    /// </summary>
    public struct StructureNames
    {
        #region Constants

        /// <summary>
        /// The sirius plant configurator attribute name.
        /// </summary>
        public const string SiriusPlantConfigurator = "SiriusPlantConfigurator";

        /// <summary>
        /// The graph path values name.
        /// </summary>
        public const string GraphPathValues = "GraphPathValues";
        #endregion

        #region Structs

        /// <summary>
        ///     Contains the names of combination
        /// </summary>
        public struct Combination
        {
            #region Constants

            /// <summary>
            ///     The name of the combination attribute
            /// </summary>
            public const string Name = "Combination";

            #endregion
        }

        /// <summary>
        ///     Contains the names of the contactor
        /// </summary>
        public struct Contactor
        {
            #region Constants

            /// <summary>
            ///     The name of the contactor
            /// </summary>
            public const string Name = "Contactor";

            #endregion
        }

        /// <summary>
        ///     Contains the names of the electronic overload relay
        /// </summary>
        public struct ElectronicOverloadRelay
        {
            #region Constants

            /// <summary>
            ///     Contains the name of the electronic overload relay
            /// </summary>
            public const string Name = "ElectronicOverloadRelay";

            #endregion
        }

        /// <summary>
        ///     Structs the GlobalSettings
        /// </summary>
        public struct GlobalSettings
        {
            #region Constants

            /// <summary>
            ///     The name of the category and voltage attribute
            /// </summary>
            public const string CategoryAndVoltage = "CategoryAndVoltage";

            /// <summary>
            ///     Holds the Connection type constant.
            /// </summary>
            public const string ConnectionType = "ConnectionType";

            /// <summary>
            ///     The name of the control supply voltage attribute
            /// </summary>
            public const string ControlSupplyVoltage = "ControlSupplyVoltage";

            /// <summary>
            ///     The name of the control supply voltage type attribute
            /// </summary>
            public const string ControlSupplyVoltageType = "ControlSupplyVoltageType";

            /// <summary>
            ///     The name of the current attribute
            /// </summary>
            public const string Current = "Current";

            /// <summary>
            ///     The name of the component type attribute
            /// </summary>
            public const string LoadFeederType = "LoadFeederType";

            /// <summary>
            ///     Constant to describe the name of the globalsettings.
            /// </summary>
            public const string Name = "GlobalSettings";

            /// <summary>
            ///     Holds the OverloadRelayType Constant
            /// </summary>
            public const string OverloadRelayType = "OverloadRelayType";

            /// <summary>
            ///     Holds the Power constant.
            /// </summary>
            public const string Power = "Power";

            /// <summary>
            ///     Constant for the preassembled property
            /// </summary>
            public const string Preassembled = "Preassembled";

            /// <summary>
            ///     Holds the Connector constant.
            /// </summary>
            public const string Connector = "Connector";
            #endregion
        }

        /// <summary>
        ///     Contains the names of the motor circuit breaker
        /// </summary>
        public struct MotorCircuitBreaker
        {
            #region Constants

            /// <summary>
            ///     The name of the motor circuit breaker
            /// </summary>
            public const string Name = "MotorCircuitBreaker";

            #endregion
        }

        /// <summary>
        /// Contains the name of the result page.
        /// </summary>
        public struct ResultPage
        {
            #region Constants

            /// <summary>
            /// The name of the attribute
            /// </summary>
            public const string Name = "ResultPage";

            #endregion
        }

        /// <summary>
        ///     Contains the names of the thermal overload relay
        /// </summary>
        public struct ThermalOverloadRelay
        {
            #region Constants

            /// <summary>
            ///     Contains the name of the thermal overload relay
            /// </summary>
            public const string Name = "ThermalOverloadRelay";

            #endregion
        }

        #endregion
    }
}
