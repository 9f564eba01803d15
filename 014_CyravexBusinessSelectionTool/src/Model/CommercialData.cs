/*
 * Holds price data for one article number and converts the stored price into a price for an export
 * quantity. Price is given per PriceQuantity units, so GetPrice scales it by the quantity and then
 * divides back down, rounding up to cents except when PriceQuantity is 1. Clone copies the data
 * onto another article object with the same Mlfb.
 */
using System;
using Cyravex.Business.Model;

namespace Cyravex.Business.SelectionTool.Model
{
    public class CommercialData
    {
        public CommercialData(
            string mlfb,
            string currency,
            string description,
            double price,
            int priceQuantity)
        {
            Currency = currency;
            Description = description;
            Mlfb = mlfb;
            Price = price;
            PriceQuantity = priceQuantity;
        }

        public CommercialData(IArticle article,
            string currency,
            string description,
            double price,
            int priceQuantity)
            : this(article.Mlfb, currency, description, price, priceQuantity)
        {
            Article = article;
        }

        public IArticle Article { get; private set; }

        public String Currency { get; private set; }

        public String Description { get; private set; }

        public String Mlfb { get; private set; }

        public double Price { get; set; }

        public int PriceQuantity { get; private set; }

        public CommercialData Clone(IArticle article)
        {
            if (article == null)
            {
                throw new ArgumentNullException("article");
            }
            // Only an article carrying the same Mlfb may receive a copy of this data.
            if (Mlfb != article.Mlfb)
            {
                throw new Exception("The article can not be used with the mlfb.");
            }
            return new CommercialData(article, Currency, Description, Price, PriceQuantity);
        }

        public double GetPrice(int exportQuantity)
        {
            var priceForPriceQuantity = Price * exportQuantity;
            if (PriceQuantity == 1)
            {
                return priceForPriceQuantity;
            }
            if (PriceQuantity == 100)
            {
                // For example, Price 12.345 and quantity 3 give 37.035, which rounds up to 38 and
                // returns 0.38.
                return Math.Ceiling(priceForPriceQuantity) / 100;
            }
            // With PriceQuantity 10, 37.035 / 10 = 3.7035, which is rounded up to 3.71.
            return RoundUpToTwoDigits(priceForPriceQuantity/PriceQuantity);
        }

        private static double RoundUpToTwoDigits(double value)
        {
            return Math.Ceiling(value*100)/100;
        }
    }
}
