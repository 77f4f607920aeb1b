/*
 * Extends TileCard with traffic figures as dependency properties for binding: downloaded, uploaded
 * and usage amounts as TrafficValue, plus download and upload ratios as doubles. The static
 * constructor registers all five before use, and each CLR property only wraps GetValue/SetValue.
 */
namespace ZenneBex.Executable.Views.Cards;

using System.Windows;
using System.Windows.Markup;
using ZenneBex.Executable.Controls;
using Vpn.Client.Interface.Common.Traffic;

public partial class TrafficCard: TileCard, IComponentConnector
{
    public static readonly DependencyProperty DownloadedProperty;

    public static readonly DependencyProperty UploadedProperty;

    public static readonly DependencyProperty UsageProperty;

    public static readonly DependencyProperty DownloadRatioProperty;

    public static readonly DependencyProperty UploadRatioProperty;

    /// <summary>
    /// The double casts are unboxing casts, so they depend on the registered defaults also being
    /// double.
    /// </summary>
    public double DownloadRatio
    {
        get =>
            (double)GetValue(DownloadRatioProperty);
        set =>
            SetValue(DownloadRatioProperty, value);
    }

    public double UploadRatio
    {
        get =>
            (double)GetValue(UploadRatioProperty);
        set =>
            SetValue(UploadRatioProperty, value);
    }

    public TrafficValue Downloaded
    {
        get =>
            (TrafficValue)GetValue(DownloadedProperty);
        set =>
            SetValue(DownloadedProperty, value);
    }

    public TrafficValue Uploaded
    {
        get =>
            (TrafficValue)GetValue(UploadedProperty);
        set =>
            SetValue(UploadedProperty, value);
    }

    public TrafficValue Usage
    {
        get =>
            (TrafficValue)GetValue(UsageProperty);
        set =>
            SetValue(UsageProperty, value);
    }

    public TrafficCard()
    {
        InitializeComponent();
    }

    static TrafficCard()
    {
        // The TrafficValue properties stay null until a host binds or sets them.
        DownloadedProperty = DependencyProperty.Register(nameof(Downloaded), typeof(TrafficValue), typeof(TrafficCard), new PropertyMetadata(null));
        UploadedProperty = DependencyProperty.Register(nameof(Uploaded), typeof(TrafficValue), typeof(TrafficCard), new PropertyMetadata(null));
        UsageProperty = DependencyProperty.Register(nameof(Usage), typeof(TrafficValue), typeof(TrafficCard), new PropertyMetadata(null));
        // This is written as 0.0 rather than 0 because Register checks the default against
        // typeof(double). A boxed int would make it throw ArgumentException.
        DownloadRatioProperty = DependencyProperty.Register(nameof(DownloadRatio), typeof(double), typeof(TrafficCard), new PropertyMetadata(0.0));
        UploadRatioProperty = DependencyProperty.Register(nameof(UploadRatio), typeof(double), typeof(TrafficCard), new PropertyMetadata(0.0));
    }
}
