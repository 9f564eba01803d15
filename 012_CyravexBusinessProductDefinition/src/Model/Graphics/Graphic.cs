// WARNING: Don't modify! THis file is generated.
// $codegen at 2016-08-31 16:10:25Z

using System;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Graph;

namespace Cyravex.Business.ProductDefinition.Model.Graphics
{
    /// <summary>Persistent Object for Template. This object is auto-generated; its relationships cannot be changed.</summary>
    [Serializable]
    public partial class Graphic : global::Cyravex.Business.ProductDefinition.Model.BaseObjects.InputElement
    {

        /// <summary>
        /// String constants naming the two graphic properties, each equal to its property's name,
        /// for code that refers to them by key.
        /// </summary>
        public struct PropertiesKeys
        {
            #region meta_business_structKeys
            public const string GraphicContent = "GraphicContent";
            public const string GraphicPath = "GraphicPath";
            #endregion
        }

        #region meta_business_inlines

        public Graphic(string name) : base(name) { }
        public Graphic(string name, string typeName, bool initializeId) : base(name, typeName, initializeId) { }

        /// <summary>
        /// Sets GraphicPath through its setter after the base constructor runs, so the path is
        /// interned and goes through SetPropertyValue. GraphicContent stays unset.
        /// </summary>
        public Graphic(string name, string path) : base(name)
        {
            GraphicPath = path;
        }

        /// <summary>
        /// Serialization constructor that defers to the base type.
        /// </summary>
        protected Graphic(SerializationInfo info, StreamingContext context) : base(info, context) { }

        #endregion

        [PersistentAttribute]
        public string GraphicContent
        {
            get { return _graphicContent; }
            set
            {
                // Content is passed through InternOrNull before storage. There is no
                // NotificationEnabled bypass, so every write goes through SetPropertyValue.
                var newValue = value.InternOrNull();
                SetPropertyValue(() => GraphicContent, newValue, ref _graphicContent);
            }
        }

        [PersistentAttribute]
        public string GraphicPath
        {
            get { return _graphicPath; }
            set
            {
                // Same handling as GraphicContent: normalised by InternOrNull, then always stored
                // through SetPropertyValue.
                var newValue = value.InternOrNull();
                SetPropertyValue(() => GraphicPath, newValue, ref _graphicPath);
            }
        }
    }
}
