/*
 * Converts an identifier string into text that also shows where the object sits in the solution
 * graph. Articles are shown with their project, device and, when one exists, slot. With the
 * converter parameter "onlyGroups" only that location path is returned. Devices are shown with
 * their owning project, and unknown identifiers or non-string values give an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Cyravex.Base.Locale;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Converters
{
    public class IdentifiableToTextWithGroupConverter : IValueConverter
    {
        #region interface methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var valueString = value as string;

            if (string.IsNullOrEmpty(valueString))
            {
                return string.Empty;
            }

            ISolutionGraph solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();

            // Only the exact string "onlyGroups" switches modes. A null, non-string or different
            // parameter keeps the full text.
            bool onlyGroups = parameter != null && (parameter as string) == "onlyGroups";            

            // Articles are looked up before devices, so article formatting wins if both would
            // match.
            Article article = solutionGraph.GetIdentifiable<Article>(valueString);

            if (null != article)
            {
                return GetTextForArticle(solutionGraph, article, onlyGroups);
            }

            var device = solutionGraph.GetIdentifiable<Device>(valueString);

            if (null != device)
            {
                return GetTextForDevice(solutionGraph, device);
            }

            return string.Empty;
        }

        /// <summary>
        /// Example: device "Rack A" in project "Plant" yields "Rack A (Plant)".
        /// </summary>
        private static string GetTextForDevice(ISolutionGraph solutionGraph, Device device)
        {
            Project project = solutionGraph.GetParent<Project>(device);

            return string.Format("{0} ({1})", device.Name, project.Name);
        }

        /// <summary>
        /// Chooses one of four formats from two things: the onlyGroups flag and whether the graph
        /// places the article in a slot. Project and device names are always included.
        /// </summary>
        private static string GetTextForArticle(ISolutionGraph solutionGraph, Article article, bool onlyGroups)
        {
            CultureInfo currentCulture = ServiceLocator.Current.GetInstance<ILocaleAppComponent>().CurrentCulture;
            IProductService productService = ServiceLocator.Current.GetInstance<IProductService>();

            Project project = solutionGraph.GetParent<Project>(article);
            Device device = solutionGraph.GetParent<Device>(article);
            Slot slot = solutionGraph.GetSlot(article);

            string articleName = productService.GetIdText(article.Mlfb, currentCulture);

            
            // Example: name "Input card", Mlfb "M7", project "Plant", device "Rack A" and slot "3"
            // give "Input card (M7) (Plant / Rack A / 3)". With onlyGroups the result is "Plant /
            // Rack A / 3". Without a slot, the last segment is dropped in both modes.
            if (false == onlyGroups)
            {
                if (null != slot)
                {
                    return string.Format("{0} ({1}) ({2} / {3} / {4})", articleName, article.Mlfb, project.Name, device.Name, slot.Name);
                }

                return string.Format("{0} ({1}) ({2} / {3})", articleName, article.Mlfb, project.Name, device.Name);
            }

            if (null != slot)
            {
                return string.Format("{0} / {1} / {2}", project.Name, device.Name, slot.Name);
            }

            return string.Format("{0} / {1}", project.Name, device.Name);
        }

        /// <summary>
        /// Display-only, so converting back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
