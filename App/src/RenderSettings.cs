using System;
using System.Collections.Generic;

/// <summary>
/// One item as the inspector shows it: its name (title and suffix split at a separator), level
/// (Width), value (Height), stats, ratings, set and effect counts, use and source lines, and the
/// text that the export writes.
/// </summary>
public sealed class RenderSettings
{
    public string Name { get; init; } = string.Empty;
    public string Description { get; init; } = string.Empty;
    public string Flags { get; init; } = string.Empty;
    public int Width { get; init; }
    public int Height { get; init; }

    public string Category { get; init; } = string.Empty;
    public string Flavor { get; init; } = string.Empty;
    public int ProcMin { get; init; }
    public int ProcMax { get; init; }
    public double Durability { get; init; }
    public int BaseValue { get; init; }
    public float? BaseValueRange { get; init; }
    public int Resist { get; init; }
    public int Strength { get; init; }
    public float? StrengthBonus { get; init; }
    public int Dexterity { get; init; }
    public float? DexterityBonus { get; init; }
    public int Intellect { get; init; }
    public float? IntellectBonus { get; init; }
    public int Vitality { get; init; }
    public float? VitalityBonus { get; init; }
    public int Spirit { get; init; }
    public float? SpiritBonus { get; init; }
    public int SocketTier { get; init; }
    public int Armor { get; init; }
    public int Power { get; init; }
    public int Stamina { get; init; }
    public string CastInfo { get; init; } = string.Empty;
    public int Regen { get; init; }
    public int Dodge { get; init; }
    public IReadOnlyDictionary<string, int> SetCounts { get; init; } = new Dictionary<string, int>();
    public IReadOnlyDictionary<string, int> EffectCounts { get; init; } = new Dictionary<string, int>();
    public int Critical { get; init; }
    public int Haste { get; init; }
    public int Mastery { get; init; }
    public int Versatility { get; init; }
    public int Avoidance { get; init; }
    public int Speed { get; init; }
    public int Leech { get; init; }
    public int Block { get; init; }
    public int UseCount { get; init; }
    public int Cooldown { get; init; }
    public string Requirement { get; init; } = string.Empty;
    public int RequiredLevel { get; init; }
    public IReadOnlyList<string> Sources { get; init; } = Array.Empty<string>();
    public string ExportText { get; init; } = string.Empty;

    public string GetCategory() => Category;
    public string GetFlavor() => Flavor;
    public int GetProcMin() => ProcMin;
    public int GetProcMax() => ProcMax;
    public double GetDurability() => Durability;
    public int GetBaseValue() => BaseValue;
    public float? GetBaseValueRange() => BaseValueRange;
    public int GetResist() => Resist;
    public int GetStrength() => Strength;
    public float? GetStrengthBonus() => StrengthBonus;
    public int GetDexterity() => Dexterity;
    public float? GetDexterityBonus() => DexterityBonus;
    public int GetIntellect() => Intellect;
    public float? GetIntellectBonus() => IntellectBonus;
    public int GetVitality() => Vitality;
    public float? GetVitalityBonus() => VitalityBonus;
    public int GetSpirit() => Spirit;
    public float? GetSpiritBonus() => SpiritBonus;
    public int GetSocketTier() => SocketTier;

    /// <summary>The name and slot a session is matched against.</summary>
    public string ajuv() => Name;

    public int dem() => SocketTier;
    public int GetArmor() => Armor;
    public int GetPower() => Power;
    public int GetStamina() => Stamina;
    public string GetCastInfo() => CastInfo;
    public int GetRegen() => Regen;
    public int GetDodge() => Dodge;
    public IReadOnlyDictionary<string, int> GetSetCounts() => SetCounts;
    public IReadOnlyDictionary<string, int> GetEffectCounts() => EffectCounts;
    public int GetCritical() => Critical;
    public int GetHaste() => Haste;
    public int GetMastery() => Mastery;
    public int GetVersatility() => Versatility;
    public int GetAvoidance() => Avoidance;
    public int GetSpeed() => Speed;
    public int GetLeech() => Leech;
    public int GetBlock() => Block;
    public int GetUseCount() => UseCount;
    public int GetCooldown() => Cooldown;
    public string GetRequirement() => Requirement;
    public int GetRequiredLevel() => RequiredLevel;
    public IReadOnlyList<string> GetSources() => Sources;
    public string GetExportText() => ExportText;

    /// <summary>The name's title, before the first separator.</summary>
    public string GetShortName() => (Name ?? string.Empty).Split(StringTable.Get(-943357568), 2)[0];
}
