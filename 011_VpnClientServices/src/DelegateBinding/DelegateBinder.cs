/*
 * Fills a type's static delegate fields at run time with delegates to methods found by metadata
 * token in this assembly's manifest module.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace DelegateBinding
{
    internal class DelegateBinder
    {
        internal static Module BoundModule;

        internal static void BindFields(int typeToken)
        {
            // typeToken is a row number; adding 0x2000000 turns it into a TypeDef token.
            Type type = BoundModule.ResolveType(0x2000000 + typeToken);
            foreach (FieldInfo info in type.GetFields())
            {
                // Each method token is the field's own token plus 0x6000000; the resolved type
                // serves as the delegate type, so each method must match its signature.
                MethodInfo mi = (MethodInfo) BoundModule.ResolveMethod(info.MetadataToken + 0x6000000);
                info.SetValue(null,
                    (MulticastDelegate)Delegate.CreateDelegate(type, mi));
            }

        }

        static DelegateBinder()
        {
            BoundModule = typeof (DelegateBinder).Assembly.ManifestModule;
        }

        internal delegate void ObjectHandler(object o);
    }
}
