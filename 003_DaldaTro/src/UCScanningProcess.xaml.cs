/*
 * View for the scanning process with no code-behind logic beyond loading its XAML through
 * InitializeComponent.
 */
using Prism;
using Prism.Events;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Controls;
using DaldaTro.Models.PubSubEvents;
using DaldaTro.Services;
using DaldaTro.Models.AVModels;
using System.Net.Sockets;
using System.Security.Policy;
using datamodel = DaldaTro.Models.AVModels;
using DaldaTro.ViewModels;
using Prism.Regions;

namespace DaldaTro
{
    /// <summary>
    /// Interaction logic for UCScanningProcess.xaml
    /// </summary>
    public partial class UCScanningProcess : UserControl
    {
        public UCScanningProcess()
        {
            InitializeComponent();
        }
    }
}
