/*
 * Wraps one object and returns the public instance properties of its runtime type, so a derived
 * type's properties are included.
 */
using System.Reflection;

namespace ReflectionEase
{
    /// <summary>Looks into an object's type.</summary>
    public class Sniffer
    {
        private readonly object target;

        public Sniffer(object target)
        {
            this.target = target;
        }

        public PropertyInfo[] GetPublicProperties()
        {
            return target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
        }
    }
}
