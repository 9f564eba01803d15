/*
 * Models an article identified by its Mlfb string, flagged as an order or a part, with a proposed
 * order quantity. Each persisted property setter raises a change notification that carries the
 * previous value. GetObjectData writes the same three values that the serialization constructor
 * reads back under matching keys.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Cyravex.Business.SelectionTool.Model
{
	[Serializable]
	[DebuggerDisplay("Id={Id}, Name={Name}, Mlfb={Mlfb}, Type={Type}")]
	public class Article : Identifiable, Cyravex.Business.Model.IArticle
	{
		private bool _isOrder;

		/// <summary>
		/// Instantiate an Article
		/// </summary>
		/// <param name="mlfb"></param>
		public Article(string mlfb)
		{
			// A new article starts with a proposed order quantity of 1, and IsOrder stays false,
			// the bool default.
			Mlfb = mlfb;
			this.Type = "Article";
			ProposedOrderQuantity = 1;
		}

		protected Article(SerializationInfo info, StreamingContext context) : base (info, context)
		{
			if (null == info)
				throw new ArgumentNullException(nameof(info));

			// These keys must match those written in GetObjectData; if a key is missing, the
			// SerializationInfo getter throws.
			IsOrder = info.GetBoolean("IsOrder");
			Mlfb = info.GetString("Mlfb");
			ProposedOrderQuantity = info.GetInt32("ProposedOrderQuantity");
		}

		/// <summary>
		/// Defines if an article is an order, otherwise it is a part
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

		protected override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (null == info)
				throw new ArgumentNullException(nameof(info));

			// The base data is added first, then this class's three values under the keys the
			// serialization constructor expects.
			base.GetObjectData(info, context);
			info.AddValue("IsOrder", IsOrder);
			info.AddValue("Mlfb", Mlfb);
			info.AddValue("ProposedOrderQuantity", ProposedOrderQuantity);
		}

		/// <summary>
		/// Returns a string representation of this instance.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// With Id 5 and a null Mlfb this yields "Id=5;Mlfb=", because string concatenation
			// treats null as empty.
			return "Id=" + Id + ";Mlfb=" + Mlfb;
		}

		string _mlfb;
		/// <summary>
		/// PPS MLFB
		/// </summary>
		[PersistentAttribute]
		public string Mlfb
		{
			get { return _mlfb; }
			set
			{
				var oldValue = _mlfb;
				_mlfb = value;
				NotifyPropertyChanged(() => Mlfb, oldValue);
			}
		}

		int _proposedOrderQuantity;
		/// <summary>
		/// User proposed order quantity
		/// </summary>
		[PersistentAttribute]
		public int ProposedOrderQuantity
		{
			get { return _proposedOrderQuantity; }
			set
			{
				var oldValue = _proposedOrderQuantity;
				_proposedOrderQuantity = value;
				NotifyPropertyChanged(() => ProposedOrderQuantity, oldValue);
			}
		}

        public override object Clone()
        {
            // The copy comes from the factory with the same Mlfb, and then the remaining
            // properties are copied onto it.
            Article clone = Model.SolutionFactory.CreateArticle(Mlfb);
            CopyPropertiesTo(clone);
            return clone;
        }

        public void Update(object obj)
        {
            // Only an Article is accepted; anything else, including null, throws before the base
            // update runs.
            var updateArticle = obj as Article;
            if (null == updateArticle)
                throw new ArgumentException("obj is not of type Article");

            base.Update(obj);
        }
	}
}
