/*
 * Groups the order numbers of a handheld reader, antenna and transponder into one record; the
 * constructor stores them as passed and the private setters keep them fixed afterwards.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.ValueObjects
{
    public class HandheldTransponderTuple
    {
        public HandheldTransponderTuple(string readerMlfb, string antennaMlfb, string transponderMlfb)
        {
            this.TransponderMlfb = transponderMlfb;
            this.ReaderMlfb = readerMlfb;
            this.AntennaMlfb = antennaMlfb;
        }

        public string AntennaMlfb
        {
            get;
            private set;
        }

        public string ReaderMlfb
        {
            get;
            private set;
        }

        public string TransponderMlfb
        {
            get;
            private set;
        }
    }
}
