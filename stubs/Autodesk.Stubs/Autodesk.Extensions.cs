// Stand-in for the maker's Autodesk.Extensions library: the argument checks that the client calls.
namespace Autodesk.Extensions
{
    using System;

    /// <summary>
    /// Argument checks that throw when a check fails.
    /// </summary>
    public static class Check
    {
        /// <summary>
        /// Throws an <see cref="ArgumentNullException"/> when the value is null.
        /// </summary>
        public static void IsNotNull(object value, string name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
        }

        /// <summary>
        /// Throws an <see cref="ArgumentException"/> when the value is null, empty or white space.
        /// </summary>
        public static void IsNotNullOrWhitespace(string value, string name)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException("The value cannot be null, empty or white space.", name);
            }
        }

        /// <summary>
        /// Throws an <see cref="ArgumentException"/> when the condition is false.
        /// </summary>
        public static void IsTrue(bool condition, string name)
        {
            if (!condition)
            {
                throw new ArgumentException("The condition is not met.", name);
            }
        }

        /// <summary>
        /// Throws an <see cref="ArgumentOutOfRangeException"/> when the value is not above zero.
        /// </summary>
        public static void IsPositive(long value, string name)
        {
            if (value <= 0)
            {
                throw new ArgumentOutOfRangeException(name, value, "The value must be positive.");
            }
        }

        /// <summary>
        /// Throws an <see cref="ArgumentOutOfRangeException"/> when the value is below zero.
        /// </summary>
        public static void IsPositiveOrZero(long value, string name)
        {
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException(name, value, "The value must be positive or zero.");
            }
        }
    }
}
