// Stand-in for Fusion's attributes Networked, Capacity, NetworkStructWeaved, DrawIf and ReadOnly (the networking engine).
using System;

namespace Fusion
{
    /// <summary>
    /// Marks a property of a NetworkBehaviour as networked state.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class NetworkedAttribute : Attribute
    {
    }

    /// <summary>
    /// The number of slots of a networked collection property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class CapacityAttribute : Attribute
    {
        public CapacityAttribute(int length)
        {
            Length = length;
        }

        public int Length { get; }
    }

    /// <summary>
    /// The size of a network struct in four-byte words.
    /// </summary>
    [AttributeUsage(AttributeTargets.Struct | AttributeTargets.Class, AllowMultiple = false)]
    public sealed class NetworkStructWeavedAttribute : Attribute
    {
        public NetworkStructWeavedAttribute(int wordCount)
        {
            WordCount = wordCount;
        }

        public int WordCount { get; }
    }

    public enum CompareOperator
    {
        Equal
    }

    /// <summary>
    /// The inspector shows the member only while the named member compares with CompareToValue as
    /// Operator says.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
    public sealed class DrawIfAttribute : Attribute
    {
        public DrawIfAttribute(string propertyName, object compareToValue, CompareOperator compareOperator)
        {
            PropertyName = propertyName;
            CompareToValue = compareToValue;
            Operator = compareOperator;
        }

        public string PropertyName { get; }

        public object CompareToValue { get; }

        public CompareOperator Operator { get; }
    }

    /// <summary>
    /// The inspector shows the member without letting it be edited.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class ReadOnlyAttribute : Attribute
    {
    }
}
