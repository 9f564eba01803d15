using System;
using System.Collections.Generic;
using System.Diagnostics;
using Cyravex.Business.SelectionTool.Model;
using JetBrains.Annotations;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects
{
	#region IdentifierComposite

	/// <summary>
	/// Parses the id and provides additional the article belonging to this id.
	/// </summary>
	public class IdentifierComposite
	{
		#region private fields

		/// <summary>
		/// Starts as an empty list so SubIds never returns null; the setter keeps that rule.
		/// </summary>
		private IEnumerable<IdentifierComposite> _subIds = new List<IdentifierComposite>();

		#endregion private fields

		#region constructors

		/// <summary>
		/// Leaves Id and Article null; only code in this assembly can create such an instance.
		/// </summary>
		internal IdentifierComposite()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="IdentifierComposite"/> class.
		/// </summary>
		/// <param name="id">The identifier.</param>
		///<exception cref="System.ArgumentNullException"><paramref name="id"/> is null</exception>
		[DebuggerStepThrough]
		public IdentifierComposite([NotNull] string id)
		{
			// An empty string is rejected too, even though the exception type names only null.
			if (string.IsNullOrEmpty(id))
			{
				throw new ArgumentNullException("id");
			}

			Id = id;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="IdentifierComposite"/> class.
		/// </summary>
		/// <param name="article">The article.</param>
		///<exception cref="System.ArgumentNullException"><paramref name="article"/> is null</exception>
		[DebuggerStepThrough]
		public IdentifierComposite([NotNull]Article article)
			: this(GetArticleId(article))
		{
			// Unreachable for null, because GetArticleId in the chained call already throws first.
			if (article == null)
			{
				throw new ArgumentNullException("article");
			}

			Article = article;
		}

		#endregion constructors

		#region public accessors

		/// <summary>
		/// Article related to this identifier.
		/// </summary>
		/// <value>The article.</value>
		public Article Article { get; set; }

		/// <summary>
		/// Graphic ID of the source graphic.
		/// </summary>
		/// <value>The identifier.</value>
		public string Id { get; set; }

		/// <summary>
		/// Ids of the additional children, which has been merged into the source graphic.
		/// </summary>
		/// <value>The sub ids.</value>
		public IEnumerable<IdentifierComposite> SubIds
		{
			get { return _subIds; }
			// A null assignment becomes a new empty list, so callers can enumerate without a null
			// check.
			set { _subIds = value ?? new List<IdentifierComposite>(); }
		}

		#endregion public accessors

		#region private methods

		private static string GetArticleId(Article article)
		{
			if (article == null)
			{
				throw new ArgumentNullException("article");
			}

			// An article whose Mlfb is null or empty makes the chained constructor throw
			// ArgumentNullException naming "id", not "article".
			return article.Mlfb;
		}

		#endregion private methods
	}

	#endregion IdentifierComposite
}
