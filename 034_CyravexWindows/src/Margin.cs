namespace Cyravex.Windows
{
    using System;
    using System.Diagnostics;
    using System.Windows;

    /// <summary>
    /// Provides values for margin
    /// </summary>
    [DebuggerDisplay("Left={Left}, Top={Top}, Right={Right}, Bottom={Bottom}")]
    public class Margin : IEquatable<Margin>
    {
        public Margin(double left, double top, double right, double bottom)
        {
            this.Left = left;
            this.Top = top;
            this.Right = right;
            this.Bottom = bottom;
        }

        /// <summary>
        /// Gets the height of this instance.
        /// With of space from <see cref="Top"/> to <see cref="Bottom"/>.
        /// </summary>
        public double Height => Math.Abs(this.Top - this.Bottom);

        /// <summary>
        /// Gets the with of this instance.
        /// With of space from <see cref="Left"/> to <see cref="Right"/>.
        /// </summary>
        public double Width => Math.Abs(this.Left - this.Right);

        /// <summary>
        /// Gets or sets the bottom.
        /// </summary>
        public double Bottom { get; set; }

        /// <summary>
        /// Gets or sets the left.
        /// </summary>
        public double Left { get; set; }

        /// <summary>
        /// Gets or sets the Right.
        /// </summary>
        public double Right { get; set; }

        /// <summary>
        /// Gets or sets the top.
        /// </summary>
        public double Top { get; set; }

        /// <summary>
        /// The conversion from Thickness is implicit because every Thickness maps one to one; the
        /// reverse is explicit.
        /// </summary>
        public static implicit operator Margin(Thickness thickness)
        {
            return new Margin(thickness.Left, thickness.Top, thickness.Right, thickness.Bottom);
        }

        public static explicit operator Thickness(Margin margin)
        {
            return new Thickness(margin.Left, margin.Top, margin.Right, margin.Bottom);
        }

        /// <summary>
        /// Comparing against double.Epsilon means that in practice only exactly equal sides count
        /// as equal. A null other throws, and GetHashCode is not overridden to match.
        /// </summary>
        public bool Equals(Margin other)
        {
            return Math.Abs(this.Left - other.Left) < double.Epsilon && Math.Abs(this.Top - other.Top) < double.Epsilon && Math.Abs(this.Right - other.Right) < double.Epsilon && Math.Abs(this.Bottom - other.Bottom) < double.Epsilon;
        }
    }
}
