using UnityEngine;

/// <summary>
/// This class centralizes stat reporting in case we will need to
/// list more things in the future.  
/// </summary>
class Stats 
{
	public static bool IsKongregate = false;

	/// <summary>
	/// Does nothing unless running in the web player with IsKongregate set, so callers can report
	/// from any build.
	/// </summary>
	protected static void ReportStat(string name, int number)
	{
		if(!Application.isWebPlayer)
			return;

		if(!IsKongregate)
			return;

		Application.ExternalCall("kongregate.stats.submit", name, number);
	}

	public static void ReportDroneDestruction()
	{
		// Each event submits a count of 1.
		ReportStat("DronesKilled", 1);
	}

	public static void ReportCapitolDestruction()
	{
		ReportStat("ShipsKilled", 1);
	}

	public static void ReportBuildingDestruction()
	{
		ReportStat("BuildingsKilled", 1);
	}

	public static void ReportPlayerDeath()
	{
		ReportStat("PlayerDeath", 1);
	}
}
