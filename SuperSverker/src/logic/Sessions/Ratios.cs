/*
 * Holds a pair of positive values and converts it implicitly to their quotient, with value
 * equality over both parts. RatioElement wraps one Ratio in settable Primary and Secondary
 * properties, so that XML serialization reads and writes the two numbers while the struct field
 * itself is skipped.
 */
using System;
using System.Xml.Serialization;

namespace SuperSverker.logic.Sessions {
    public struct Ratio {
        public readonly double Primary, Secondary;

        public Ratio(double primary, double secondary) {
            // Both parts are clamped to at least 1, so the quotient never divides by zero. For
            // example, new Ratio(0.5, 3) stores 1 and 3 and converts to 0.333.
            Primary = Math.Max(primary, 1);
            Secondary = Math.Max(secondary, 1);
        }

        public static implicit operator double(Ratio r) {
            return r.Primary/r.Secondary;
        }

        public override bool Equals(object obj) {
            return obj is Ratio && Equals((Ratio)obj);
        }

        public bool Equals(Ratio value) {
            return Primary == value.Primary && Secondary == value.Secondary;
        }

        public override int GetHashCode() {
            return Primary.GetHashCode() ^ Secondary.GetHashCode();
        }

        public static bool operator ==(Ratio left, Ratio right) {
            return left.Equals(right);
        }

        public static bool operator !=(Ratio left, Ratio right) {
            return !left.Equals(right);
        }
    }

    public class RatioElement {
        [XmlIgnore]
        public Ratio Value;

        /// <summary>
        /// The default 1:1 ratio converts to 1.0, which leaves a product unchanged.
        /// </summary>
        public RatioElement()
            : this(new Ratio(1, 1)) {}

        public RatioElement(Ratio value) {
            Value = value;
        }

        public double Primary {
            get { return Value.Primary; }
            // Each setter builds a new readonly struct, so values set during deserialization are
            // clamped as well.
            set { Value = new Ratio(value, Value.Secondary); }
        }

        public double Secondary {
            get { return Value.Secondary; }
            set { Value = new Ratio(Value.Primary, value); }
        }
    }
}
