// Stands in for the dynamic bag of Foundation.Common.Data in the maker's SDK, which is not
// available: named values of any type, written to JSON as one object.
using System;
using System.Collections.Generic;

namespace Foundation.Common.Data
{
    public sealed class DynamicBag : Dictionary<string, object>
    {
        public DynamicBag()
            : base(StringComparer.Ordinal)
        {
        }
    }
}
