// Plain stand-in for Vortice.Direct2D1, which is not served here: exactly the types and members
// SceneRenderer calls. It draws nothing; a renderer is not rebuilt. The factory, device, context,
// brushes, bitmaps and command lists are inert objects, so SceneRenderer runs its Direct3D 11
// geometry as written and its text calls go nowhere.
using System;
using System.Numerics;
using SharpGen.Runtime;
using Vortice.DCommon;
using Vortice.DirectWrite;
using Vortice.DXGI;
using Vortice.Mathematics;

namespace Vortice.Direct2D1
{
    public enum FactoryType { SingleThreaded }

    public enum DebugLevel { None }

    public enum DeviceContextOptions { None }

    public enum InterpolationMode { Linear }

    public enum CompositeMode { SourceOver }

    [Flags]
    public enum BitmapOptions { None = 0, Target = 1, CannotDraw = 2 }

    public static class D2D1
    {
        public static T D2D1CreateFactory<T>(FactoryType factoryType, DebugLevel debugLevel) where T : ID2D1Factory1, new() => new T();
    }

    public class ID2D1Resource : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class ID2D1Image : ID2D1Resource
    {
    }

    public sealed class ID2D1Bitmap1 : ID2D1Image
    {
    }

    public sealed class ID2D1CommandList : ID2D1Image
    {
        public Result Close() => Result.Ok;
    }

    public sealed class ID2D1SolidColorBrush : ID2D1Resource
    {
        public Color4 Color { get; set; }
    }

    public sealed class BitmapProperties1
    {
        public BitmapProperties1(PixelFormat pixelFormat, float dpiX, float dpiY, BitmapOptions bitmapOptions)
        {
        }
    }

    public class ID2D1Factory1 : ID2D1Resource
    {
        public ID2D1Device CreateDevice(IDXGIDevice dxgiDevice) => new ID2D1Device();
    }

    public sealed class ID2D1Device : ID2D1Resource
    {
        public ID2D1DeviceContext CreateDeviceContext(DeviceContextOptions options) => new ID2D1DeviceContext();
    }

    public sealed class ID2D1DeviceContext : ID2D1Resource
    {
        public ID2D1Image? Target { get; set; }

        public void BeginDraw()
        {
        }

        public Result EndDraw() => Result.Ok;

        public void DrawText(string text, IDWriteTextFormat textFormat, Rect layoutRect, ID2D1SolidColorBrush defaultFillBrush)
        {
        }

        public void DrawImage(ID2D1Image image, Vector2? targetOffset, Rect? imageRectangle, InterpolationMode interpolationMode, CompositeMode compositeMode)
        {
        }

        public ID2D1CommandList CreateCommandList() => new ID2D1CommandList();

        public ID2D1SolidColorBrush CreateSolidColorBrush(Color4 color) => new ID2D1SolidColorBrush { Color = color };

        public ID2D1Bitmap1 CreateBitmapFromDxgiSurface(IDXGISurface surface, BitmapProperties1 bitmapProperties) => new ID2D1Bitmap1();
    }
}
