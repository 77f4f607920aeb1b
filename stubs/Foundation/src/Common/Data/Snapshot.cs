// Stands in for the snapshot of the maker's Foundation.Common.Data, which is not available: it
// remembers the value a getter gives and tells whether the getter now gives another.
using System;
using Foundation.Annotations;

namespace Foundation.Common.Data
{
    public sealed class Snapshot
    {
        private readonly Func<object> _getter;
        private object _value;
        private bool _isTaken;

        public Snapshot(Func<object> getter)
        {
            _getter = Check.NotNull(getter, nameof(getter));
        }

        /// <summary>False until a snapshot is taken; then whether the value differs from it.</summary>
        public bool IsChanged => _isTaken && !Equals(_value, _getter());

        public void TakeSnapshot()
        {
            _value = _getter();
            _isTaken = true;
        }
    }
}
