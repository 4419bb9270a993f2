using System;
using System.Collections.Generic;
using System.Linq;

namespace App
{
    public sealed partial class MainWindow8
    {
        /// <summary>
        /// The playback styles: a style names a room preset (its reverb) and an output format, and
        /// sets the two levels. The default style (its name is StringTable -942966646) plays dry.
        /// </summary>
        private static class SettingsHelper
        {
            private static readonly Entry[] Formats =
            {
                new Entry("stereo", "Stereo", "Both channels."),
                new Entry("wide", "Wide", "Stereo with the sides widened."),
                new Entry("mono", "Mono", "One channel."),
            };

            private static readonly string[] Presets = { "room", "hall", "plate" };

            public static string DefaultName => StringTable.obq(-942966646);

            /// <summary>A normalised copy: text never null, levels within 0..1, an inactive style named default.</summary>
            public static PlaybackOptions drq(PlaybackOptions? value)
            {
                PlaybackOptions source = value ?? new PlaybackOptions();
                return new PlaybackOptions
                {
                    Active = source.Active,
                    Title = string.IsNullOrWhiteSpace(source.Title) ? DefaultName : source.Title.Trim(),
                    Subtitle = ajxy(source.Subtitle),
                    Caption = ajxz(source.Caption),
                    Speed = double.IsFinite(source.Speed) ? Math.Clamp(source.Speed, 0d, 1d) : 0d,
                    Volume = double.IsFinite(source.Volume) ? Math.Clamp(source.Volume, 0d, 1d) : 0d,
                };
            }

            /// <summary>Whether a style name is a style of its own, that is not the default.</summary>
            public static bool drq(string? name) => !string.IsNullOrWhiteSpace(name) && !string.Equals(name.Trim(), DefaultName, StringComparison.OrdinalIgnoreCase);

            /// <summary>Whether a preset has a level (the first slider) to set.</summary>
            public static bool drs(string? preset) => Presets.Contains(ajxy(preset));

            /// <summary>Whether a format has a level (the second slider) to set.</summary>
            public static bool drt(string? format) => ajxz(format) is "stereo" or "wide";

            /// <summary>The defaults of a style: its preset, its format and levels.</summary>
            public static SettingsView ajxu(PlaybackOptions value)
            {
                PlaybackOptions style = drq(value);
                string preset = drs(style.Subtitle) ? style.Subtitle : Presets[0];
                Entry? format = Formats.FirstOrDefault(entry => entry.GetKey() == style.Caption) ?? Formats[0];
                return new SettingsView(preset, format, style.Active ? style.Speed : 0.3d, style.Active ? style.Volume : 0.25d);
            }

            public static string ajxv(string? title) => drq(title) ? title!.Trim() : DefaultName;

            public static IReadOnlyList<Entry> ajxq() => Formats;

            public static IReadOnlyList<string> ajxr() => Presets;

            public static string ajxy(string? preset) => (preset ?? string.Empty).Trim().ToLowerInvariant();

            public static string ajxz(string? format) => (format ?? string.Empty).Trim().ToLowerInvariant();

            public static IEnumerable<Entry> GetEntries() => Formats;
        }

        /// <summary>A style's defaults.</summary>
        private sealed class SettingsView
        {
            private readonly string preset;
            private readonly double speed;
            private readonly double volume;

            public SettingsView(string preset, Entry? format, double speed, double volume)
            {
                this.preset = preset;
                ajhm = format;
                this.speed = speed;
                this.volume = volume;
            }

            public Entry? ajhm { get; }

            public string noy() => preset;

            public double amjl() => speed;

            public double amjo() => volume;
        }

        /// <summary>An output format: its key, label and description.</summary>
        private sealed class Entry
        {
            private readonly string key;
            private readonly string description;

            public Entry(string key, string label, string description)
            {
                this.key = key;
                Label = label;
                this.description = description;
            }

            public string Label { get; }

            public string GetKey() => key;

            public string amnr() => key;

            public string GetDescription() => description;
        }
    }
}
