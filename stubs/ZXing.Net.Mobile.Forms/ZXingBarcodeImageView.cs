// Stand-in for ZXing.Net.Mobile.Forms (not served here): the barcode image view, drawn with the
// real ZXing.Net, and the Android entry points MainActivity calls.
using System;
using System.IO;
using Xamarin.Forms;
using ZXing;
using ZXing.Common;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingBarcodeImageView : Image
    {
        public static readonly BindableProperty BarcodeFormatProperty = BindableProperty.Create(nameof(BarcodeFormat), typeof(BarcodeFormat), typeof(ZXingBarcodeImageView), BarcodeFormat.QR_CODE, propertyChanged: Redraw);
        public static readonly BindableProperty BarcodeValueProperty = BindableProperty.Create(nameof(BarcodeValue), typeof(string), typeof(ZXingBarcodeImageView), null, propertyChanged: Redraw);

        public BarcodeFormat BarcodeFormat
        {
            get => (BarcodeFormat)GetValue(BarcodeFormatProperty);
            set => SetValue(BarcodeFormatProperty, value);
        }

        public string BarcodeValue
        {
            get => (string)GetValue(BarcodeValueProperty);
            set => SetValue(BarcodeValueProperty, value);
        }

        static void Redraw(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (ZXingBarcodeImageView)bindable;
            view.Source = string.IsNullOrEmpty(view.BarcodeValue) ? null : new BarcodeImageSource(view.BarcodeFormat, view.BarcodeValue);
        }
    }

    /// <summary>The barcode as a 32-bit BMP picture; it names its format and value.</summary>
    public class BarcodeImageSource : StreamImageSource
    {
        readonly BarcodeFormat format;
        readonly string value;

        public BarcodeImageSource(BarcodeFormat format, string value)
        {
            this.format = format;
            this.value = value;
            // The size is fixed here at 200 by 200 pixels with a margin of 1, whatever the layout.
            // The library's view takes such settings from its BarcodeOptions property instead, and
            // this stub has no such property.
            var pixels = new BarcodeWriterPixelData { Format = format, Options = new EncodingOptions { Width = 200, Height = 200, Margin = 1 } }.Write(value);
            var bmp = new MemoryStream();
            var writer = new BinaryWriter(bmp);
            writer.Write((byte)'B'); writer.Write((byte)'M');
            writer.Write(54 + pixels.Pixels.Length); writer.Write(0); writer.Write(54);
            writer.Write(40); writer.Write(pixels.Width); writer.Write(-pixels.Height);
            writer.Write((short)1); writer.Write((short)32); writer.Write(0); writer.Write(pixels.Pixels.Length);
            writer.Write(2835); writer.Write(2835); writer.Write(0); writer.Write(0);
            writer.Write(pixels.Pixels);
            var picture = bmp.ToArray();
            Stream = token => System.Threading.Tasks.Task.FromResult<Stream>(new MemoryStream(picture));
        }

        public override string ToString() => format + " " + value;
    }
}

namespace ZXing.Net.Mobile.Forms.Android
{
    public static class Platform
    {
        public static void Init()
        {
        }
    }
}

namespace ZXing.Net.Mobile.Android
{
    public static class PermissionsHandler
    {
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
        }
    }
}
