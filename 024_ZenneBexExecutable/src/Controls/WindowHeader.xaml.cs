using zXirxr2EBHsb2QfSMm;
using oQXNbdnJsfaWsEUWE6;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace ZenneBex.Executable.Controls
{
    public class WindowHeader : UserControl, IComponentConnector
    {
        static WindowHeader()
        {
            M79oLcBwcEvupe3TNS.NLLLPPLJMMAIJOFGICAIPOEPLAGIECJIOIHJ();
            IsBundleVisibleProperty = DependencyProperty.Register(
                vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0x5E88),
                typeof(bool),
                typeof(WindowHeader),
                new PropertyMetadata(false)
            );
            IsSettingsVisibleProperty = DependencyProperty.Register(
                vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0x5EAA),
                typeof(bool),
                typeof(WindowHeader),
                new PropertyMetadata(false)
            );
            IsBackVisibleProperty = DependencyProperty.Register(
                vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0x5ED0),
                typeof(bool),
                typeof(WindowHeader),
                new PropertyMetadata(false)
            );
            IsMinimizeVisibleProperty = DependencyProperty.Register(
                vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0x5EEE),
                typeof(bool),
                typeof(WindowHeader),
                new PropertyMetadata(true)
            );
            IsAccountVisibleProperty = DependencyProperty.Register(
                vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0x5F14),
                typeof(bool),
                typeof(WindowHeader),
                new PropertyMetadata(true)
            );
            PlacementProperty = DependencyProperty.Register(
                vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0x1C14),
                typeof(string),
                typeof(WindowHeader),
                new PropertyMetadata(null)
            );
            HeaderProperty = DependencyProperty.Register(
                vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0x36FE),
                typeof(string),
                typeof(WindowHeader),
                new PropertyMetadata(null)
            );
            IsLogoVisibleProperty = DependencyProperty.Register(
                vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0x5F38),
                typeof(bool),
                typeof(WindowHeader),
                new PropertyMetadata(false)
            );
            LogoAlignmentProperty = DependencyProperty.Register(
                vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0x5F56),
                typeof(HorizontalAlignment),
                typeof(WindowHeader),
                new PropertyMetadata(HorizontalAlignment.Center)
            );
            SettingsCommandProperty = DependencyProperty.Register(
                vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0x5F74),
                typeof(ICommand),
                typeof(WindowHeader),
                new PropertyMetadata(null)
            );
            BundleCommandProperty = DependencyProperty.Register(
                vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0x5F96),
                typeof(ICommand),
                typeof(WindowHeader),
                new PropertyMetadata(null)
            );
            IsSupportVisibleProperty = DependencyProperty.Register(
                vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0x5FB4),
                typeof(bool),
                typeof(WindowHeader),
                new PropertyMetadata(true)
            );
        }

        public WindowHeader()
        {
            M79oLcBwcEvupe3TNS.NLLLPPLJMMAIJOFGICAIPOEPLAGIECJIOIHJ();
            InitializeComponent();
        }

        public static readonly DependencyProperty IsBundleVisibleProperty;

        public static readonly DependencyProperty IsSettingsVisibleProperty;

        public static readonly DependencyProperty IsBackVisibleProperty;

        public static readonly DependencyProperty IsMinimizeVisibleProperty;

        public static readonly DependencyProperty IsAccountVisibleProperty;

        public static readonly DependencyProperty PlacementProperty;

        public static readonly DependencyProperty HeaderProperty;

        public static readonly DependencyProperty IsLogoVisibleProperty;

        public static readonly DependencyProperty LogoAlignmentProperty;

        public static readonly DependencyProperty SettingsCommandProperty;

        public static readonly DependencyProperty BundleCommandProperty;

        public static readonly DependencyProperty IsSupportVisibleProperty;

        public bool IsBundleVisible
        {
            get
            {
                return (bool)GetValue(IsBundleVisibleProperty);
            }
            set
            {
                SetValue(IsBundleVisibleProperty, value);
            }
        }

        public bool IsSettingsVisible
        {
            get
            {
                return (bool)GetValue(IsSettingsVisibleProperty);
            }
            set
            {
                SetValue(IsSettingsVisibleProperty, value);
            }
        }

        public bool IsSupportVisible
        {
            get
            {
                return (bool)GetValue(IsSupportVisibleProperty);
            }
            set
            {
                SetValue(IsSupportVisibleProperty, value);
            }
        }

        public ICommand SettingsCommand
        {
            get
            {
                return (ICommand)GetValue(SettingsCommandProperty);
            }
            set
            {
                SetValue(SettingsCommandProperty, value);
            }
        }

        public ICommand BundleCommand
        {
            get
            {
                return (ICommand)GetValue(BundleCommandProperty);
            }
            set
            {
                SetValue(BundleCommandProperty, value);
            }
        }

        public HorizontalAlignment LogoAlignment
        {
            get
            {
                return (HorizontalAlignment)GetValue(LogoAlignmentProperty);
            }
            set
            {
                SetValue(LogoAlignmentProperty, value);
            }
        }

        public bool IsLogoVisible
        {
            get
            {
                return (bool)GetValue(IsLogoVisibleProperty);
            }
            set
            {
                SetValue(IsLogoVisibleProperty, value);
            }
        }

        public bool IsBackVisible
        {
            get
            {
                return (bool)GetValue(IsBackVisibleProperty);
            }
            set
            {
                SetValue(IsBackVisibleProperty, value);
            }
        }

        public bool IsMinimizeVisible
        {
            get
            {
                return (bool)GetValue(IsMinimizeVisibleProperty);
            }
            set
            {
                SetValue(IsMinimizeVisibleProperty, value);
            }
        }

        public bool IsAccountVisible
        {
            get
            {
                return (bool)GetValue(IsAccountVisibleProperty);
            }
            set
            {
                SetValue(IsAccountVisibleProperty, value);
            }
        }

        public string Placement
        {
            get
            {
                return (string)GetValue(PlacementProperty);
            }
            set
            {
                SetValue(PlacementProperty, value);
            }
        }

        public string Header
        {
            get
            {
                return (string)GetValue(HeaderProperty);
            }
            set
            {
                SetValue(HeaderProperty, value);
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
                vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0x5E28),
                UriKind.Relative
            );
            Application.LoadComponent(this, resourceLocater);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "8.0.5.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    Control = (WindowHeader)target;
                    break;
                case 2:
                    BundleButton = (Button)target;
                    break;
                default:
                    _contentLoaded = true;
                    break;
            }
        }

        internal WindowHeader Control;

        internal Button BundleButton;

        private bool _contentLoaded;
    }
}
