// Plain stand-in for Vortice.DirectWrite, which is not served here: exactly the types and members
// SceneRenderer calls. A text format only keeps its settings; nothing is measured or drawn.
using System;

namespace Vortice.DirectWrite
{
    public enum FactoryType { Shared }

    public enum TextAlignment { Leading, Trailing, Center }

    public enum ParagraphAlignment { Near, Center }

    public static class DWrite
    {
        public static T DWriteCreateFactory<T>(FactoryType factoryType) where T : IDWriteFactory, new() => new T();
    }

    public class IDWriteFactory : IDisposable
    {
        public IDWriteTextFormat CreateTextFormat(string fontFamilyName, float fontSize) => new IDWriteTextFormat();

        public void Dispose()
        {
        }
    }

    public sealed class IDWriteTextFormat : IDisposable
    {
        public TextAlignment TextAlignment { get; set; }

        public ParagraphAlignment ParagraphAlignment { get; set; }

        public void Dispose()
        {
        }
    }
}
