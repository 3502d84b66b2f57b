// Stand-in for the UnbiasedTime plug-in (a clock immune to device time changes): there is no such clock here, so it reads the system clock and says so.
using System;

public class UnbiasedTime
{
	public static UnbiasedTime Instance { get; } = new UnbiasedTime();

	public DateTime UtcNow() { return DateTime.UtcNow; }
	public bool IsUsingSystemTime() { return true; }
}
