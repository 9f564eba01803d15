namespace Cyravex.Talnedor.Product.MallProductsConfigurator.Web_References.com.siemens.industry.mall {

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://siemens.com/ad/geb/communication/1.0")]
    public enum TokenType_DT {

        /// <remarks/>
        UserID,

        /// <remarks/>
        AccountID,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://siemens.com/ad/geb/communication/1.0")]
    public enum RuntimeResult_DT {

        /// <remarks/>
        Green,

        /// <remarks/>
        Yellow,

        /// <remarks/>
        Red,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://spice.siemens.com/localization/types/1.0")]
    public enum preferenceType {

        /// <remarks/>
        @long,

        /// <remarks/>
        @short,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://spice.siemens.com/localization/types/1.0", IncludeInSchema=false)]
    public enum ItemsChoiceType {

        /// <remarks/>
        characteristicPreference,

        /// <remarks/>
        cstics,

        /// <remarks/>
        etag,

        /// <remarks/>
        materials,

        /// <remarks/>
        notModified,

        /// <remarks/>
        valuePreference,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void ServicePingCompletedEventHandler(object sender, ServicePingCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void ServiceTestCompletedEventHandler(object sender, ServiceTestCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void GetCsticLocalizationCompletedEventHandler(object sender, GetCsticLocalizationCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void GetShortCodeLocalizationCompletedEventHandler(object sender, GetShortCodeLocalizationCompletedEventArgs e);
}
