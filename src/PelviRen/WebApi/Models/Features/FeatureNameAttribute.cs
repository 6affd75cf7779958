/*
 * Marks a class with a name string that reflection can read back through Name.
 */
using System;

namespace PelviRen.WebApi.Models.Features
{
    [AttributeUsage(AttributeTargets.Class)]
    public class FeatureNameAttribute : Attribute
    {
        public FeatureNameAttribute(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Set only by the constructor, which stores the argument unchecked, null included.
        /// </summary>
        public string Name { get; private set; }
    }
}
