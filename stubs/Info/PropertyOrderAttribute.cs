// Stand-in for the maker's MiriDor.Info library, which no registry serves: only the members
// that MiriDor.Calendar calls.
using System;

namespace MiriDor.Info
{
    /// <summary>The place of a property among the rows of the property grid.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyOrderAttribute(int order) : Attribute
    {
        public int Order { get; } = order;
    }

    /// <summary>A property's name and order; a list of them sorts by Order.</summary>
    public class PropertyOrderPair(string name, int order) : IComparable<PropertyOrderPair>
    {
        public string Name { get; } = name;

        public int Order { get; } = order;

        public int CompareTo(PropertyOrderPair other) => Order.CompareTo(other.Order);
    }
}
