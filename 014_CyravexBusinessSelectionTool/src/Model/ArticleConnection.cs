/*
 * Models a graph edge from an article to a connector article. The article is kept as the
 * underlying association's Source, the connector as its Target, and the port name lives in the
 * association's property bag under the key "Port".
 */
using System;
using Cyravex.Collections.Generic;
using Cyravex.Graph;

namespace Cyravex.Business.SelectionTool.Model
{
    public class ArticleConnection : IdentifiableAssociation, IEndToConnectorConnection<Article, string, ConnectorArticle>
    {
        public ArticleConnection(Article article, string port, ConnectorArticle connector)
        {
            if (null == article)  throw new ArgumentNullException("article"); 
            // An empty port is rejected with the same ArgumentNullException as a null one.
            if (string.IsNullOrEmpty(port)) throw new ArgumentNullException("port"); 
            if (null == connector)  throw new ArgumentNullException("connector"); 

            Connector = connector;
            EndPoint = article;
            
            Port = port;
        }

        public ConnectorArticle Connector
        {
            // The cast relies on Target having been set through the constructor.
            get { return (ConnectorArticle)Target; }
            private set { Target = value; }
        }

        public Article EndPoint
        {
            get { return (Article) Source; }
            private set { Source = value; }
        }

        public string Port
        {
            get { return Properties.GetKeyValue("Port") as string; }
            private set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new PropertyIsNullException(() => Port);
                }
                Properties.SetKeyValue("Port", value);
            }
        }
    }
}
