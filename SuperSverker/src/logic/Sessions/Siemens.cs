/*
 * Pairs two factors that scale the real and imaginary parts of a complex value separately, and
 * compares pairs by value. SiemensElement wraps one pair in settable Kr and Kx properties so that
 * XML serialization handles the numbers and skips the struct field.
 */
using System.Numerics;
using System.Xml.Serialization;

namespace SuperSverker.logic.Sessions {
    public struct Siemens {
        public readonly double Kr, Kx;

        public Siemens(double kr, double kx) {
            Kr = kr;
            Kx = kx;
        }

        public override bool Equals(object obj) {
            // Equality compares both factors exactly, using the == operator below.
            return obj is Siemens && this == (Siemens)obj;
        }

        public override int GetHashCode() {
            return Kr.GetHashCode() ^ Kx.GetHashCode();
        }

        public static bool operator ==(Siemens left, Siemens right) {
            return left.Kr == right.Kr && left.Kx == right.Kx;
        }

        public static bool operator !=(Siemens left, Siemens right) {
            return left.Kr != right.Kr || left.Kx != right.Kx;
        }

        /// <summary>
        /// A componentwise scaling, not a complex product: factors (2, 3) applied to 4+5i give
        /// 8+15i.
        /// </summary>
        public static Complex operator *(Siemens s, Complex z) {
            return new Complex(s.Kr*z.Real, s.Kx*z.Imaginary);
        }
    }

    public class SiemensElement {
        [XmlIgnore]
        public Siemens Value;

        public SiemensElement(Siemens value) {
            Value = value;
        }

        /// <summary>
        /// The default factors of 1 and 1 leave every complex value unchanged.
        /// </summary>
        public SiemensElement()
            : this(new Siemens(1, 1)) {
        }

        public double Kr {
            get { return Value.Kr; }
            // The struct is readonly, so each setter replaces it with a new pair that keeps the
            // other factor.
            set { Value = new Siemens(value, Value.Kx); }
        }

        public double Kx {
            get { return Value.Kx; }
            set { Value = new Siemens(Value.Kr, value); }
        }
    }
}
