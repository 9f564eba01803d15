/*
 * Describes one transponder, reader and antenna combination together with its minimum and maximum
 * read distance, as a record whose values are set only by the constructor.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.ValueObjects
{
    public class TransponderReaderTuple
    {
        /// <summary>
        /// Arguments are assigned as passed, without validation or normalization; the parameter
        /// order is transponder, reader, antenna, unlike HandheldTransponderTuple, which takes the
        /// reader first.
        /// </summary>
        public TransponderReaderTuple(
            string transponderMlfb,
            string readerMlfb,
            string antennaMlfb,
            int minReadDistance,
            int maxReadDistance)
        {
            this.MinReadDistance = minReadDistance;
            this.AntennaMlfb = antennaMlfb;
            this.MaxReadDistance = maxReadDistance;
            this.ReaderMlfb = readerMlfb;
            this.TransponderMlfb = transponderMlfb;
        }

        public string AntennaMlfb
        {
            get;
            private set;
        }

        public int MaxReadDistance
        {
            get;
            private set;
        }

        public int MinReadDistance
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
