/*
 * Enumerations that select a diagram's coordinate style and an image button's behaviour.
 */
namespace SuperSverker.hmi
{
    public enum DiagramStyle { Cartesian, Polar };
    public enum ImageButtonStyle { PushButton, CheckBox, RadioButton };
}
