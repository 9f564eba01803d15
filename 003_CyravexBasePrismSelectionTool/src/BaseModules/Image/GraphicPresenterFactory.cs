using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ViewModels.Areas;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image
{
	/// <summary>
	/// Implementation of the factory pattern to return the correspondig image presenter.
	/// </summary>
	public class GraphicPresenterFactory
	{
		//%COVERAGE_EXCLUDE_START%
		/// <summary>
		/// Gets the graphic presenter.
		/// </summary>
		/// <param name="imageSource">The image source.</param>
		/// <param name="metaInfos">The meta infos.</param>
		/// <param name="fallbackImageSource">The fallback image source.</param>
		/// <returns>Type <see cref="IGraphicPresenterArea"/>. The graphic presenter for given type. Type is <c>NULL</c> if there is not an image available for the given imageSource.</returns>
		/// <exception cref="System.ArgumentNullException">imageSource</exception>
		/// <exception cref="GraphicPresenterException">Is throwed if an error in the selection of the graphic presenter is occured.</exception>
		public static IGraphicPresenterArea GetGraphicPresenter( object imageSource, GraphicMetaInfos metaInfos, object fallbackImageSource = null )
		{
			// Unlike a missing image source, missing meta infos cannot be logged, because the
			// logger comes from them, so this is thrown instead.
			if ( metaInfos == null ) {
				throw new GraphicPresenterException( "meta informations are not set.", new ArgumentNullException( "metaInfos" ) );
			}

			try {
				if ( imageSource is Device ) {
					return new PreCalculatedGraphicViewModel( new DeviceViewModel( imageSource as Device, metaInfos ) );
				}
				if ( imageSource is Slot ) {
					// In the device image a slot is drawn without pre-calculation, while a slot
					// shown on its own is wrapped in the pre-calculated presenter.
					if ( metaInfos.ImageType == ImageTypes.Device ) {
						return new ArticleViewModel( imageSource as Slot, metaInfos, null ); //shall not be pre-calculatet
					}
					return new PreCalculatedGraphicViewModel( new ArticleViewModel( imageSource as Slot, metaInfos, null ) );
				}
				if ( imageSource is Rack ) {
					return new RackViewModel( imageSource as Rack, metaInfos );
				}
				if ( imageSource is Module || imageSource is Accessory ) {
					return new PreCalculatedGraphicViewModel( new ArticleViewModel( imageSource as Article, metaInfos, null ) );
				}
				if ( imageSource is DeviceType ) {
					return new DeviceViewModel( imageSource as DeviceType, metaInfos );
				}
				if ( imageSource is DeviceFamily ) {
					return new DeviceViewModel( imageSource as DeviceFamily, metaInfos );
				}
				// A plain string is wrapped as an identifier but, unlike a given identifier
				// composite, is not pre-calculated.
				if ( imageSource is string ) {
					return new SimpleGraphicViewModel( new IdentifierComposite( imageSource.ToString() ), metaInfos );
				}
				if ( imageSource is IdentifierComposite ) {
					return new PreCalculatedGraphicViewModel( new SimpleGraphicViewModel( imageSource as IdentifierComposite, metaInfos ) );
				}
			} catch ( Exception ex ) {
				// Errors while building a presenter are only logged; the fallback source is tried
				// next, as for an unsupported type.
				metaInfos.Logger.Error( new GraphicPresenterException( "Could not create a image presenter.", ex ), new GraphicPresenterFactory() );
			}

			if ( fallbackImageSource == null ) {
				return null;
			}
			// The fallback is called without a fallback of its own, so recursion stops after one
			// step.
			return GetGraphicPresenter( fallbackImageSource, metaInfos );
		}
		/// <summary>
		/// Gets the size of graphics for given objects.
		/// </summary>
		/// <param name="imageSource">Type <see cref="Object"/>. The object, which should provied images. Image for this object is calculated by the available AttributeProviders.</param>
		/// <param name="metaInfo">Type <see cref="GraphicMetaInfos"/>. Value object of all types of informations, which could be used to calculate an image.</param>
		/// <returns>Type <see cref="Tuple{Double, Double}"/>The width of the returned image is <c>Item1</c>. The height of the returned image is <c>Item2</c>.</returns>
		public static Tuple<double, double> GetGraphicSize( object imageSource, GraphicMetaInfos metaInfo )
		{
			var image = GetGraphicPresenter( imageSource, metaInfo );

			// Null is returned when no presenter could be built, so callers must check for null
			// before using the size.
			return image != null ? image.AreaSize : null;
		}
		//%COVERAGE_EXCLUDE_END%

		/// <summary>
		/// Choose a image from list, which is suitable for the base object.
		/// </summary>
		/// <param name="baseObject">Type <see cref="Object"/>. The object, which should be used to find a suitable image.</param>
		/// <param name="imageAreas">Type <see cref="IEnumerable{IGraphicPresenterArea}"/>. The list of possiple images.</param>
		/// <returns>Type <see cref="IGraphicPresenterArea"/>. The suitable image for the given base object. <c>NULL</c> if is is not possible to find a valid image according the given base object.</returns>
		/// <exception cref="GraphicPresenterException">Is throwed if the type of the base object is not supported.</exception>
		public static IGraphicPresenterArea GetSuitableGraphicArea( object baseObject, IEnumerable<IGraphicPresenterArea> imageAreas )
		{
			if ( null == baseObject ) {
				return null;
			}
			if ( null == imageAreas ) {
				return null;
			}

			if ( baseObject is Slot ) {

				var areas = imageAreas.OfType< ArticleViewModel >().ToList();
				
				if ( !areas.Any( ) ) {
					return null;
				}
				// Returns null when no area belongs to the slot; matching is by reference to the
				// same slot object.
				return areas.FirstOrDefault( image => image.Slot == ( Slot ) baseObject );
			}

			// Every type other than Slot is rejected, so a new base object type needs its own
			// branch here.
			throw new GraphicPresenterException( string.Format( "Unknown type of 'baseObject' ({0}). ", baseObject ), new NotImplementedException( "An algorithm must be implemented for this object." ) );
		}
	}
}
