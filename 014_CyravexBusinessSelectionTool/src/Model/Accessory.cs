/*
 * Represents an accessory article. Construction stamps the Type, and deserialization is left
 * entirely to the Article base. Clone builds a fresh accessory from the Mlfb and copies the
 * remaining properties onto it. Update accepts only another accessory before handing the work to
 * the base.
 */
using Cyravex.Graph;
using System;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Cyravex.Business.SelectionTool.Model
{
	[Serializable]
	[DebuggerDisplay("Id={Id}, Name={Name}, Mlfb={Mlfb}, Type={Type}")]
	public class Accessory : Article
	{
		/// <summary>
		/// The article type of an accessory, as its <see cref="Article.Type"/> holds it.
		/// </summary>
		public const string WellKnownArticleType = IdentifiableTypes.Accessory;

		public Accessory(string mlfb) : base(mlfb)
		{
			Type = "Accessory";
		}

		protected Accessory(SerializationInfo info, StreamingContext context) : base(info, context)
		{ }

		public override object Clone()
		{
			var clone = new Accessory(Mlfb);
			this.CopyPropertiesTo(clone);
			return clone;
		}

		public void Update(object obj)
		{
			var accessory = obj as Accessory;
			// A null obj also fails this cast and throws.
			if (null == accessory)
			{
				throw new ArgumentException("obj is not of type Accessory");
			}
			base.Update(obj);
		}
	}
}
