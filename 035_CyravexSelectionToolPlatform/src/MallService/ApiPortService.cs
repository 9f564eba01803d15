namespace Cyravex.SelectionTool.Platform.MallService
{
    /// <summary>
    /// SOAP client of the mall's commercial API (prices, descriptions, keep-alive of the session);
    /// the address is set by the caller from its settings.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ApiPortBinding", Namespace="http://api.mall.cyravex.de/")]
    public partial class ApiPortService : System.Web.Services.Protocols.SoapHttpClientProtocol
    {
        private System.Threading.SendOrPostCallback keepAliveOperationCompleted;

        private System.Threading.SendOrPostCallback getCommercialDataOperationCompleted;

        private System.Threading.SendOrPostCallback getCommercialDataListOperationCompleted;

        /// <remarks/>
        public event keepAliveCompletedEventHandler keepAliveCompleted;

        /// <remarks/>
        public event getCommercialDataCompletedEventHandler getCommercialDataCompleted;

        /// <remarks/>
        public event getCommercialDataListCompletedEventHandler getCommercialDataListCompleted;

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://api.mall.cyravex.de/", ResponseNamespace="http://api.mall.cyravex.de/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void keepAlive()
        {
            this.Invoke("keepAlive", new object[0]);
        }

        /// <remarks/>
        public void keepAliveAsync()
        {
            this.keepAliveAsync(null);
        }

        /// <remarks/>
        public void keepAliveAsync(object userState)
        {
            if ((this.keepAliveOperationCompleted == null))
            {
                this.keepAliveOperationCompleted = new System.Threading.SendOrPostCallback(this.OnkeepAliveOperationCompleted);
            }
            this.InvokeAsync("keepAlive", new object[0], this.keepAliveOperationCompleted, userState);
        }

        private void OnkeepAliveOperationCompleted(object arg)
        {
            if ((this.keepAliveCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.keepAliveCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://api.mall.cyravex.de/", ResponseNamespace="http://api.mall.cyravex.de/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public CommercialDataType getCommercialData([System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string mlfb)
        {
            object[] results = this.Invoke("getCommercialData", new object[] {
                        mlfb});
            return ((CommercialDataType)(results[0]));
        }

        /// <remarks/>
        public void getCommercialDataAsync(string mlfb, object userState)
        {
            if ((this.getCommercialDataOperationCompleted == null))
            {
                this.getCommercialDataOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetCommercialDataOperationCompleted);
            }
            this.InvokeAsync("getCommercialData", new object[] {
                        mlfb}, this.getCommercialDataOperationCompleted, userState);
        }

        private void OngetCommercialDataOperationCompleted(object arg)
        {
            if ((this.getCommercialDataCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getCommercialDataCompleted(this, new getCommercialDataCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://api.mall.cyravex.de/", ResponseNamespace="http://api.mall.cyravex.de/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public CommercialDataType[] getCommercialDataList([System.Xml.Serialization.XmlElementAttribute("mlfbs", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] mlfbs)
        {
            object[] results = this.Invoke("getCommercialDataList", new object[] {
                        mlfbs});
            return ((CommercialDataType[])(results[0]));
        }

        /// <remarks/>
        public void getCommercialDataListAsync(string[] mlfbs, object userState)
        {
            if ((this.getCommercialDataListOperationCompleted == null))
            {
                this.getCommercialDataListOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetCommercialDataListOperationCompleted);
            }
            this.InvokeAsync("getCommercialDataList", new object[] {
                        mlfbs}, this.getCommercialDataListOperationCompleted, userState);
        }

        private void OngetCommercialDataListOperationCompleted(object arg)
        {
            if ((this.getCommercialDataListCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getCommercialDataListCompleted(this, new getCommercialDataListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        public new void CancelAsync(object userState)
        {
            base.CancelAsync(userState);
        }
    }
}
