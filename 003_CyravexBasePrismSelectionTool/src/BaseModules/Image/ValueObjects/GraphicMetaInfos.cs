using System;
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using JetBrains.Annotations;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects
{
	#region GraphicMetaInfos

	/// <summary>
	/// Settings passed to graphic rendering. The product service and logger are required; the
	/// solution graph only in the first constructor.
	/// </summary>
	public class GraphicMetaInfos
	{
		#region constructors

		/// <exception cref="GraphicPresenterException">
		/// Thrown when <paramref name="solutionGraph"/> is <c>null</c> or <paramref name="productService"/> is <c>null</c> or <paramref name="logger"/> is <c>null</c>.
		/// </exception>
		public GraphicMetaInfos([NotNull] ISolutionGraph solutionGraph, [NotNull] IProductService productService, [NotNull] ILogger logger, ImageTypes imageType)
			: this(productService, logger, imageType)
		{
			// This check runs after the chained constructor, so a null product service or logger
			// is reported before a null solution graph.
			if (solutionGraph == null)
			{
				throw new GraphicPresenterException("solution graph is not set.", new ArgumentNullException("solutionGraph"));
			}

			SolutionGraph = solutionGraph;
		}

		/// <exception cref="GraphicPresenterException">
		/// Thrown when <paramref name="logger"/> is <c>null</c> or <paramref name="productService"/> is <c>null</c>.
		/// </exception>
		public GraphicMetaInfos([NotNull] IProductService productService, [NotNull] ILogger logger, ImageTypes imageType)
		{
			// Nulls are wrapped in GraphicPresenterException with the ArgumentNullException as
			// inner exception, so callers catch the wrapper type.
			if (productService == null)
			{
				throw new GraphicPresenterException("product service is not set.", new ArgumentNullException("productService"));
			}

			if (logger == null)
			{
				throw new GraphicPresenterException("logger is not set.", new ArgumentNullException("logger"));
			}

			ProductService = productService;
			Logger = logger;
			// Without the solution-graph overload SolutionGraph stays null, so consumers must
			// allow for that.
			ImageType = imageType;

			// Standardwert inizialisieren
			WithEmptySlot = true;
		}

		/// <summary>
		/// For the normal image of an article (<see cref="ImageTypes.Normal"/>).
		/// </summary>
		public GraphicMetaInfos([NotNull] IProductService productService, [NotNull] ILogger logger)
			: this(productService, logger, ImageTypes.Normal)
		{
		}

		/// <summary>
		/// For the normal image of an article in the solution (<see cref="ImageTypes.Normal"/>).
		/// </summary>
		public GraphicMetaInfos([NotNull] ISolutionGraph solutionGraph, [NotNull] IProductService productService, [NotNull] ILogger logger)
			: this(solutionGraph, productService, logger, ImageTypes.Normal)
		{
		}

		#endregion constructors

		#region public accessors

		/// <summary>
		/// Gets or sets the addition informations.
		/// </summary>
		/// <value>The addition informations.</value>
		public IEnumerable<object> AdditionalInfos { get; set; }

		/// <summary>
		/// Gets or sets the fallback identifier.
		/// </summary>
		/// <value>The fallback identifier.</value>
		public string FallbackIdentifier { get; set; }

		/// <summary>
		/// Gets the image type.
		/// </summary>
		/// <value>The image type.</value>
		public ImageTypes ImageType { get; private set; }

		/// <summary>
		/// Gets the logger.
		/// </summary>
		/// <value>The logger.</value>
		public ILogger Logger { get; private set; }

		/// <summary>
		/// Internal, so only this assembly can set the articles; it starts as null until assigned.
		/// </summary>
		internal IEnumerable<Article> NetworkCompatibleArticles { get; set; }

		/// <summary>
		/// Gets the product service.
		/// </summary>
		/// <value>The product service.</value>
		public IProductService ProductService { get; private set; }

		/// <summary>
		/// Gets the solution graph.
		/// </summary>
		/// <value>The solution graph.</value>
		public ISolutionGraph SolutionGraph { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether [stretch none].
		/// </summary>
		/// <value><c>true</c> if [stretch none]; otherwise, <c>false</c>.</value>
		public bool StretchNone { get; set; }

		/// <summary>
		/// Gets or sets the supported network types.
		/// </summary>
		/// <value>The supported network types.</value>
		public IEnumerable<string> SupportedNetworkTypes { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [with empty slot].
		/// </summary>
		/// <value><c>true</c> if [with empty slot]; otherwise, <c>false</c>.</value>
		public bool WithEmptySlot { get; set; }

		public bool DisplaySlotNumbers { get; set; }

		public bool ExcludeNetworkComponents { get; set; }

		public bool CompactNetworkComponents { get; set; }

		/// <summary>
		/// Defaults to 1.0, so an unset scale leaves sizes unchanged; 0 would collapse them.
		/// </summary>
		public double Scale { get; set; } = 1.0;

		/// <summary>
		/// Defaults to 16.0; the unit is whatever the renderer uses for network component sizes.
		/// </summary>
		public double MinimumNetworkComponentSize { get; set; } = 16.0;

		#endregion public accessors
	}

	#endregion GraphicMetaInfos
}
