using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading.Tasks;
using SharpPcap;
using SharpPcap.LibPcap;

internal static partial class NetworkProbe
{
	/// <summary>
	/// The capture devices with an address of the family probed; throws when the capture library
	/// can't list them.
	/// </summary>
	internal static IReadOnlyList<CaptureDevice> GetCaptureDevices(AppSettings settings, bool useIpv6)
	{
		AddressFamily family = useIpv6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork;
		return CaptureDeviceList.New().OfType<LibPcapLiveDevice>()
			.Where(device => device.Addresses.Any(address => address.Addr?.ipAddress?.AddressFamily == family))
			.Select(device => new CaptureDevice { Name = device.Name, Description = device.Description ?? device.Name })
			.ToList();
	}

	/// <summary>
	/// Every target's port on every device whose name or description holds the filter, port by
	/// port.
	/// </summary>
	private static IReadOnlyList<ProbeTarget> BuildProbeTargets(IReadOnlyList<CaptureDevice> devices, IReadOnlyList<AdapterInfo> targets, string filter)
	{
		List<CaptureDevice> matching = devices.Where(device => string.IsNullOrWhiteSpace(filter) || device.Name.Contains(filter.Trim(), StringComparison.OrdinalIgnoreCase) || device.Description.Contains(filter.Trim(), StringComparison.OrdinalIgnoreCase)).ToList();
		return targets.SelectMany(target => matching.Select(device => new ProbeTarget(device, target))).ToList();
	}

	/// <summary>
	/// A result row: the device as its title, the four counts and the status.
	/// </summary>
	private static QueryOptions CreateResult(int index, int count, ProbeTarget target, PortRange counts, PathMode status, string message)
	{
		return new QueryOptions
		{
			Filter = string.IsNullOrEmpty(message) ? target.Device.Description : target.Device.Description + " " + message,
			Offset = counts.FirstValue2,
			Depth = counts.SecondValue2,
			Width = counts.ThirdValue2,
			Height = counts.FourthValue2,
			Index = index,
			Mode = status,
		};
	}

	/// <summary>
	/// The accepted result with the most matching messages; null when none was accepted.
	/// </summary>
	private static QueryOptions SelectBestResult(IReadOnlyList<QueryOptions> results, AppSettings settings)
	{
		return results.Where(result => result.Mode == PathMode.Accepted)
			.OrderByDescending(result => result.Depth + result.Width)
			.ThenByDescending(result => result.Offset)
			.FirstOrDefault();
	}

	/// <summary>
	/// A candidate is accepted once a message carrying one of the game's codes was seen.
	/// </summary>
	private static bool IsAccepted(PortRange counts)
	{
		return counts.SecondValue2 + counts.ThirdValue2 > 0;
	}

	/// <summary>
	/// The settings the capture of one candidate follows: only the port differs.
	/// </summary>
	private static AppSettings CreatePortSettings(AppSettings settings, ushort port)
	{
		return new AppSettings { ListenPort = port };
	}

	private static IReadOnlyList<AddressEntry> ResolveIpv6Addresses(ProbeTarget target)
	{
		return target.Adapter.GetAddresses().Where(entry => entry.Address.AddressFamily == AddressFamily.InterNetworkV6).ToList();
	}

	/// <summary>
	/// Tallies the messages one candidate carries by their codes: the first count holds those with
	/// any code of the event section, the second and third those with the primary and secondary
	/// codes, and the fourth the distinct codes seen. A primary or secondary code is a match.
	/// </summary>
	private sealed partial class ProbeSession
	{
		/// <summary>
		/// The codes saved under key in section; with neither, every code of the event section.
		/// </summary>
		private static HashSet<uint> BuildAddressSet(AppSettings settings, string key = null, string section = null)
		{
			if (key == null)
			{
				return settings.ReadValues(StringTable.Get(-943352443)).Select(value => (uint)value).ToHashSet();
			}
			int code = settings.ReadInt(section, key);
			return code == 0 ? new HashSet<uint>() : new HashSet<uint> { (uint)code };
		}

		public Task HandleMessageAsync(string message)
		{
			uint code;
			try
			{
				using JsonDocument document = JsonDocument.Parse(message);
				if (!document.RootElement.TryGetProperty(StringTable.Get(-943392716), out JsonElement codeProperty) || !codeProperty.TryGetUInt32(out code))
				{
					return Task.CompletedTask;
				}
			}
			catch (JsonException)
			{
				return Task.CompletedTask;
			}
			bool matched;
			lock (_sync)
			{
				_seenAddresses.Add(code);
				if (_localAddresses.Contains(code))
				{
					_firstCount++;
				}
				if (_primaryAddresses.Contains(code))
				{
					_secondCount++;
				}
				if (_secondaryAddresses.Contains(code))
				{
					_thirdCount++;
				}
				matched = _secondCount + _thirdCount > 0;
			}
			if (matched)
			{
				_matched.TrySetResult(true);
			}
			return Task.CompletedTask;
		}

		/// <summary>
		/// The same task on every call; it completes on the first match.
		/// </summary>
		public Task<bool> WaitForMatchAsync()
		{
			return _matched.Task;
		}

		public PortRange GetCounts()
		{
			lock (_sync)
			{
				return new PortRange(_firstCount, _secondCount, _thirdCount, _seenAddresses.Count);
			}
		}
	}
}

/// <summary>
/// A probe run's outcome: its code, every candidate's result row, the best one and a message.
/// </summary>
public sealed record DiscoveryResult(ErrorCodes Code, IReadOnlyList<QueryOptions> Results, QueryOptions Best, string Message);

/// <summary>
/// Progress of a probe loop: candidate number of count, with its device and port.
/// </summary>
public sealed record CellEntry(int Number, int Count, string Description, ushort Port);
