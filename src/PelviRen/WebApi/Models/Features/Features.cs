/*
 * Wraps a nested dictionary that maps feature name to property name to raw value, and reads it
 * either one property at a time or as a whole typed feature object. GetProperty converts a numeric
 * value to the requested double, long or int type, nullable or not, before casting, and returns a
 * default when the feature or the property is absent. GetFeature builds a new T and copies each
 * entry into the public property of the same name by reflection. The parameterless overload takes
 * the feature name from the type's FeatureNameAttribute.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#endregion

namespace PelviRen.WebApi.Models.Features
{
    public class Features
    {
        private Dictionary<string, Dictionary<string, object>> _features;

        public Features(Dictionary<string, Dictionary<string, object>> features)
        {
            // A null dictionary is rejected here, so the lookups below can use _features without
            // checking it.
            if (features == null)
                throw new ArgumentNullException("features");

            _features = features;
        }

        public T GetProperty<T>(string featureName, string propertyName, T defaultValue)
        {
            Dictionary<string, object> feature;
            object result;
            if (_features.TryGetValue(featureName, out feature) && feature.TryGetValue(propertyName, out result))
            {
                // Unboxing needs the exact type, so numbers are converted first: a stored 5L read
                // as int? becomes a boxed int 5, which then casts to int?. Without this step the
                // cast would throw InvalidCastException.
                if (typeof(T).IsGenericType && typeof(T).GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    var genericType = typeof(T).GetGenericArguments()[0];
                    if (genericType == typeof(double))
                        result = Convert.ToDouble(result);
                    else if (genericType == typeof(Int64))
                        result = Convert.ToInt64(result);
                    else if (genericType == typeof(Int32))
                        result = Convert.ToInt32(result);
                }
                else if (typeof(T) == typeof(double))
                    result = Convert.ToDouble(result);
                else if (typeof(T) == typeof(Int64))
                    result = Convert.ToInt64(result);
                else if (typeof(T) == typeof(Int32))
                    result = Convert.ToInt32(result);

                // Other types, such as string or bool, are cast exactly as stored, and a mismatch
                // throws here.
                return (T)result;
            }
            return defaultValue;
        }

        public T GetProperty<T>(string featureName, string propertyName)
        {
            // default(T) is null for reference and nullable types and 0 for numbers, so a missing
            // int reads as 0.
            return GetProperty<T>(featureName, propertyName, default(T));
        }

        /// <summary>
        /// Gets the feature.
        /// </summary>
        /// <typeparam name="T">The type of the feature.</typeparam>
        /// <param name="featureName">Name of the feature.</param>
        /// <returns>Feature <see cref="T"/>.</returns>
        public T GetFeature<T>(string featureName) where T : class, IFeature, new()
        {
            Dictionary<string, object> feature;
            if (_features.TryGetValue(featureName, out feature))
            {
                var newFeature = new T();

                foreach (var pair in feature)
                {
                    try
                    {
                        // Keys with no matching property, which is a case-sensitive lookup, and
                        // values of an incompatible type are skipped silently. A whole number
                        // arrives as a long, so it is made a double for a double or double?
                        // property.
                        var property = typeof(T).GetProperty(pair.Key);
                        // If no property matches the key, property is null and the exception is
                        // swallowed below, so that entry is skipped.
                        var value = pair.Value is long && (Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType) == typeof(double)
                            ? Convert.ToDouble(pair.Value) : pair.Value;
                        property.SetValue(newFeature, value, null);
                    }
                    catch
                    {
                    }
                }

                return newFeature;
            }
            // Returns null only when the feature is absent; a feature whose keys match no property
            // still yields a new T with default values.
            return null;
        }

        public T GetFeature<T>() where T : class, IFeature, new()
        {
            var featureAttribute = typeof(T).GetCustomAttributes(true).OfType<FeatureNameAttribute>().FirstOrDefault();
            // A type without FeatureNameAttribute throws here instead of returning null.
            if (featureAttribute == null)
                throw new ApplicationException("Missing FeatureNameAttribute attribute in feature:" + typeof(T));
            return GetFeature<T>(featureAttribute.Name);
        }
    }
}
