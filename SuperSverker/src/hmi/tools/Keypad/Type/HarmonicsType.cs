/*
 * Keypad value type whose base is built from a PropertyHarmonics created with null and 0. The
 * constructor only stores the four limits: MaxValueLimit, MaxValueHigh, MinValueLimit and
 * MinValueLow.
 */
using System;
using SuperSverker.hmi.applications;
using SuperSverker.hmi.tools.Keypad;
using SuperSverker.hmi.tools.Keypad.Type;
namespace SuperSverker.hmi.tools.Keypad.Type
{
    public sealed class HarmonicsType : BaseType
    {
        public HarmonicsType(double maxValueLimit, double maxValueHigh, double minValueLimit, double minValueLow) :
            base(new SuperSverker.hmi.applications.PropertyHarmonics(null, 0))
        {
            this.MaxValueLimit = maxValueLimit;
            this.MaxValueHigh = maxValueHigh;
            this.MinValueLimit = minValueLimit;
            this.MinValueLow = minValueLow;
        }
    }
}
