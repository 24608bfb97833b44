// Stand-in for a switch/measure instrument and its IVI driver, a device and a Windows-only
// vendor driver that can't be had here. It holds only the members the form calls. It opens
// no bus: Initialize checks the VISA resource name, and Read returns at once, one reading per
// channel per sweep, each channel reading the input that IVI_SIM_INPUTS (e.g. "1001=1.5;1003=-0.25")
// names for it, or 0.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace SwitchMeasureDriver
{
	public class SwitchMeasure
	{
		private const string Resource =
			@"^(GPIB\d*::\d+|USB\d*::\d+::\d+::[^:<>]+|TCPIP\d*::[^:<>]+)(::INSTR)?$";

		/// <summary>Channels to scan, as "(@1001:1005)" or "(@1001,1003)".</summary>
		public string ChannelList = "";
		/// <summary>Number of sweeps through the channel list.</summary>
		public int TriggerCount = 1;
		/// <summary>Seconds from the start of one sweep to the next.</summary>
		public double TriggerTimer;

		public void Initialize(string resourceName)
		{
			if (!Regex.IsMatch(resourceName, Resource, RegexOptions.IgnoreCase))
				throw new ArgumentException("Invalid resource name: " + resourceName);
		}

		public void Close()
		{
		}

		/// <summary>Runs the scan and returns its readings in scan order.</summary>
		public double[] Read()
		{
			Dictionary<string, double> inputs = new Dictionary<string, double>();
			foreach (string input in (Environment.GetEnvironmentVariable("IVI_SIM_INPUTS") ?? "").Split(';'))
			{
				string[] pair = input.Split('=');
				if (pair.Length == 2)
					inputs[pair[0].Trim()] = double.Parse(pair[1], CultureInfo.InvariantCulture);
			}
			List<double> sweep = new List<double>();
			foreach (string part in ChannelList.Trim('(', '@', ')').Split(','))
			{
				string[] ends = part.Split(':');
				int last = int.Parse(ends[ends.Length - 1]);
				for (int channel = int.Parse(ends[0]); channel <= last; channel++)
				{
					double value;
					sweep.Add(inputs.TryGetValue(channel.ToString(), out value) ? value : 0);
				}
			}
			List<double> values = new List<double>();
			for (int i = 0; i < TriggerCount; i++)
				values.AddRange(sweep);
			return values.ToArray();
		}
	}
}
