// Stand-in for the UnbiasedTime plug-in (a clock immune to device time changes): there is no such clock here, so it reads the system clock and says so.
using System;

public class UnbiasedTime
{
	public static UnbiasedTime Instance { get; } = new UnbiasedTime();

	/// <summary>Test-only: how far this clock runs ahead of the system clock, so a test can spend time away without waiting.</summary>
	public static TimeSpan Offset;

	public DateTime UtcNow() { return DateTime.UtcNow + Offset; }
	public bool IsUsingSystemTime() { return true; }
}
