// Stands in for Foundation.Annotations.Check of the maker's SDK (argument checks), which is not available.
using System;

namespace Foundation.Annotations
{
    public static class Check
    {
        public static T NotNull<T>(T value, string parameterName = null)
        {
            if (value == null)
            {
                throw new ArgumentNullException(parameterName);
            }

            return value;
        }

        public static string NotEmpty(string value, string parameterName = null)
        {
            if (value == null)
            {
                throw new ArgumentNullException(parameterName);
            }

            if (value.Length == 0)
            {
                throw new ArgumentException("The value must not be empty.", parameterName);
            }

            return value;
        }

        public static TDerived OfType<TBase, TDerived>(TBase value, string parameterName = null) where TDerived : TBase
        {
            if (value is TDerived derived)
            {
                return derived;
            }

            throw new ArgumentException(
                $"Expected a value of type '{typeof(TDerived)}' but got '{(value == null ? "null" : value.GetType().ToString())}'.",
                parameterName);
        }

        public static void InRange<T>(ref T value, T lowerBound, T upperBound, string parameterName = null) where T : IComparable<T>
        {
            if (value.CompareTo(lowerBound) < 0 || value.CompareTo(upperBound) > 0)
            {
                throw new ArgumentOutOfRangeException(parameterName, value, $"The value must lie between {lowerBound} and {upperBound}.");
            }
        }

        public static void Condition(Func<bool> condition, string parameterName, string message)
        {
            NotNull(condition, nameof(condition));
            if (!condition())
            {
                throw new ArgumentException(message, parameterName);
            }
        }
    }
}
