using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
	/// <summary>
	/// Unlike ArticlePluggedMessage, this class checks no arguments, so any of the typed properties
	/// below may be null.
	/// </summary>
	public abstract class ArticleRepluggedMessage : IdentifiableRepluggedMessage
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="ArticleRepluggedMessage" /> class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="article">The article.</param>
		/// <param name="source">The source.</param>
		/// <param name="target">The target.</param>
        protected ArticleRepluggedMessage(object sender, Article article, Slot source, Slot target)
            : base(sender, article, source, target) { }
        
		#endregion

		#region Public Methods

		/// <summary>
		/// Gets the article on which the instantiated action has taken place.
		/// </summary>
		/// <value>
		/// The article.
		/// </value>
		public Article Article => PlugObject as Article;

		/// <summary>
		/// Gets the slot from which the article was removed.
		/// </summary>
		/// <value>
		/// The slot.
		/// </value>
		public Slot SourceSlot => Source as Slot;

		/// <summary>
		/// Gets the slot into which the article was plugged.
		/// </summary>
		/// <value>
		/// The slot.
		/// </value>
		public Slot TargetSlot => Target as Slot;

		#endregion
	}
}
