using zXirxr2EBHsb2QfSMm;
using oQXNbdnJsfaWsEUWE6;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace ZenneBex.Executable.Controls
{
    public class SettingsFeatureParagraph : UserControl, IComponentConnector
    {
        static SettingsFeatureParagraph()
        {
            M79oLcBwcEvupe3TNS.NLLLPPLJMMAIJOFGICAIPOEPLAGIECJIOIHJ();
            TitleProperty = DependencyProperty.Register(
                vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0xB12),
                typeof(string),
                typeof(SettingsFeatureParagraph),
                new PropertyMetadata(null)
            );
            TextProperty = DependencyProperty.Register(
                vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0x5E1C),
                typeof(string),
                typeof(SettingsFeatureParagraph),
                new PropertyMetadata(null)
            );
        }

        public SettingsFeatureParagraph()
        {
            M79oLcBwcEvupe3TNS.NLLLPPLJMMAIJOFGICAIPOEPLAGIECJIOIHJ();
            InitializeComponent();
        }

        public static readonly DependencyProperty TitleProperty;

        public static readonly DependencyProperty TextProperty;

        public string Title
        {
            get
            {
                return (string)GetValue(TitleProperty);
            }
            set
            {
                SetValue(TitleProperty, value);
            }
        }

        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "8.0.5.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Uri resourceLocater = new Uri(
                vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0x5DA4),
                UriKind.Relative
            );
            Application.LoadComponent(this, resourceLocater);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "8.0.5.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            if (connectionId == 1)
            {
                Control = (SettingsFeatureParagraph)target;
                return;
            }
            _contentLoaded = true;
        }

        internal SettingsFeatureParagraph Control;

        private bool _contentLoaded;
    }
}
