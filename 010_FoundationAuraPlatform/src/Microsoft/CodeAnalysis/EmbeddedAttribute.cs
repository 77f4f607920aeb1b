#nullable enable

namespace Microsoft.CodeAnalysis {
    /// <summary>
    /// Marks a type that is embedded in this assembly for use by the compiler.
    /// </summary>
    internal sealed class EmbeddedAttribute : global::System.Attribute
    {
    }
}

namespace System.Runtime.CompilerServices {

    /// <summary>
    /// Records the nullability of an annotated type signature.
    /// </summary>
    [AttributeUsage( AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false )]
    internal sealed partial class NullableAttribute : Attribute {

        /// <summary>
        /// Initializes a new instance of the NullableAttribute class with a single value for an annotated type signature.
        /// </summary>
        public NullableAttribute( byte e ) {
            // Wraps the single flag in a one-element array so both constructors leave
            // NullableFlags in the same array form, and readers never need to tell the two cases
            // apart.
            NullableFlags = new byte[] { e };
        }

        /// <summary>
        /// Initializes a new instance of the NullableAttribute class with an array of values for an annotated type signature.
        /// </summary>
        public NullableAttribute( byte[] e ) {
            // Keeps the caller's array itself rather than a copy, so later changes to that array
            // show through NullableFlags.
            NullableFlags = e;
        }
    }
}
