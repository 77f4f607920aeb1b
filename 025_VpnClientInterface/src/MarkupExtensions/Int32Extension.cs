/*
 * Markup extension that gives XAML a typed int instead of a string, returning the value passed to
 * its constructor from ProvideValue.
 */
using System;
using System.Windows.Markup;

namespace Vpn.Client.Interface.MarkupExtensions
{
    public sealed class Int32Extension : MarkupExtension
    {
        private readonly int myValue;

        public Int32Extension(int value)
        {
            myValue = value;
        }

        public int Value => myValue;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Value;
        }
    }
}
