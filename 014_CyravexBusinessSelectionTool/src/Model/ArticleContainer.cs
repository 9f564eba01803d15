/*
 * Models a container of articles tagged with a free-form container type and an order flag that,
 * unlike Article's, defaults to true. The property setters raise change notifications with the
 * prior value. ContainerType and IsOrder are serialized and restored under matching keys alongside
 * the base data.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Cyravex.Business.SelectionTool.Model
{
	/// <summary>
	/// Container of articles
	/// </summary>
	[Serializable]
	[DebuggerDisplay("Id={Id}, Name={Name}, Type={Type}, ContainerType={ContainerType}")]
	public class ArticleContainer : Identifiable
	{
		/// <summary>
		///  Instantiate an <c>ArticleContainer</c>
		/// </summary>
		public ArticleContainer(string containerType)
		{
			ContainerType = containerType;
			this.Type = "ArticleContainer";
			// Containers count as orders unless IsOrder is later set to false.
			IsOrder = true;
		}

		protected ArticleContainer(SerializationInfo info, StreamingContext context) : base (info, context)
		{
			if (null == info)
				throw new ArgumentNullException(nameof(info));

			ContainerType = info.GetString("ContainerType");
			// The stored flag is used as it is; the true default from the public constructor does
			// not apply on this path.
			IsOrder = info.GetBoolean("IsOrder");
		}

		string _containerType;
		/// <summary>
		/// Container Type
		/// <para>e.g. Power, Processing, Measuring, String, ...</para>
		/// </summary>
		[PersistentAttribute]
		public string ContainerType
		{
			get { return _containerType; }
			set
			{
				var oldValue = _containerType;
				_containerType = value;
				NotifyPropertyChanged(() => ContainerType, oldValue);
			}
		}

		bool _isOrder;
		/// <summary>
		/// Defines if an article container is an order (default is "true"), otherwise it is a part
		/// </summary>
		[PersistentAttribute]
		public bool IsOrder
		{
			get { return _isOrder; }
			set
			{
				var oldValue = _isOrder;
				_isOrder = value;
				NotifyPropertyChanged(() => IsOrder, oldValue);
			}
		}

        public override object Clone()
        {
            // The clone starts from the same ContainerType, so it also gets IsOrder true before
            // the properties are copied onto it.
            ArticleContainer clone = new ArticleContainer(ContainerType);
            CopyPropertiesTo(clone);
            return clone;
        }

		protected override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (null == info)
				throw new ArgumentNullException(nameof(info));

			base.GetObjectData(info, context);
			info.AddValue("ContainerType", ContainerType);
			info.AddValue("IsOrder", IsOrder);
		}

        public void Update(object obj)
        {
            var updateArticleContainer = obj as ArticleContainer;
            // Anything other than an ArticleContainer, null included, throws before the base
            // update.
            if (null == updateArticleContainer)
                throw new ArgumentException("obj is not of type ArticleContainer");

            base.Update(obj);
        }
    }
}
