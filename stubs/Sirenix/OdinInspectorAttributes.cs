// Stand-in for Odin Inspector's attributes (Sirenix.OdinInspector): editor hints, kept as plain data.
using System;

namespace Sirenix.OdinInspector
{
    /// <summary>
    /// Shows a method as an inspector button.
    /// </summary>
    public class ButtonAttribute : Attribute
    {
    }

    /// <summary>
    /// Shows a field without letting it be edited.
    /// </summary>
    public class ReadOnlyAttribute : Attribute
    {
    }

    /// <summary>
    /// Shows a field only while the named member equals the value.
    /// </summary>
    public class ShowIfAttribute : Attribute
    {
        public string Condition { get; }
        public object Value { get; }

        public ShowIfAttribute(string condition, object value)
        {
            Condition = condition;
            Value = value;
        }
    }

    /// <summary>
    /// Draws fields of the same group in one box.
    /// </summary>
    public class BoxGroupAttribute : Attribute
    {
        public string GroupName { get; }
        public bool ShowLabel { get; }
        public bool CenterLabel { get; }
        public float Order { get; }

        public BoxGroupAttribute(string group, bool showLabel = true, bool centerLabel = false, float order = 0)
        {
            GroupName = group;
            ShowLabel = showLabel;
            CenterLabel = centerLabel;
            Order = order;
        }
    }

    /// <summary>
    /// Edits a Vector2 as a range between the limits.
    /// </summary>
    public class MinMaxSliderAttribute : Attribute
    {
        public float MinValue { get; }
        public float MaxValue { get; }

        public MinMaxSliderAttribute(float minValue, float maxValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }
    }
}
