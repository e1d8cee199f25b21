using System;

namespace UnityEngine.PostProcessing
{
    // Allow targetting properties with get/set (fe: int property def { get; set; }
    public sealed class GetSetAttribute : PropertyAttribute
    {
        /// <summary>
        /// name holds the target property name; dirty starts false and nothing here sets it.
        /// </summary>
        public readonly string name;
        public bool dirty = false;

        public GetSetAttribute(string name)
        {
            this.name = name;
        }
    }

    // Set a minimum value for float fields
    public sealed class MinAttribute : PropertyAttribute
    {
        /// <summary>
        /// Only the bound is stored; whatever reads the attribute enforces it.
        /// </summary>
        public readonly float min;

        public MinAttribute(float min)
        {
            this.min = min;
        }
    }

    // Indicates that we want to display a MinMaxCurve or ParticleCurveEditor as a trackball
    public sealed class TrackballAttribute : PropertyAttribute
    {
        /// <summary>
        /// The method is referenced by name, so renaming that method does not update this string.
        /// </summary>
        public readonly string method;

        public TrackballAttribute(string method)
        {
            this.method = method;
        }
    }

    // Group a set of trackballs together
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TrackballGroupAttribute : PropertyAttribute
    {
        public TrackballGroupAttribute()
        {}
    }
}
