using UnityEngine;
using System;

/// <summary>
/// Time helpers, device settings and the Resources paths of the game's prefabs.
/// </summary>
public static class Util
{
	public static DateTime GetNow()
	{
		return DateTime.Now;
	}

	/// <summary>
	/// True once at least the given seconds have passed since ticks (a GetNow().Ticks value); a
	/// time stamp in the future counts as not elapsed.
	/// </summary>
	public static bool isTimeElapsed(long ticks, float seconds)
	{
		return (GetNow().Ticks - ticks) / (double)TimeSpan.TicksPerSecond >= seconds;
	}

	public static void setGraphicsQuality(Constants.eGraphicsQuality quality)
	{
		QualitySettings.SetQualityLevel((int)quality, true);
	}

	/// <summary>
	/// Battery save caps the frame rate at 30, otherwise 60.
	/// </summary>
	public static void setBatterySaveMode(bool on)
	{
		Application.targetFrameRate = on ? 30 : 60;
	}

	private const int eEasterDaysBefore = 7;
	private const int eEasterDaysAfter = 7;

	/// <summary>
	/// The Easter period runs from a week before Easter Sunday of the current year to a week after
	/// it. forced (or Game.debugEasterMode) makes any day count.
	/// </summary>
	public static bool isEasterPeriod(bool forced)
	{
		if (forced || Game.debugEasterMode) {
			return true;
		}
		return isEasterPeriod(GetNow());
	}

	private static bool isEasterPeriod(DateTime date)
	{
		DateTime easter = getEasterSunday(date.Year);
		DateTime day = date.Date;
		return day >= easter.AddDays(-eEasterDaysBefore) && day <= easter.AddDays(eEasterDaysAfter);
	}

	/// <summary>
	/// Easter Sunday of a Gregorian year (anonymous Gregorian computus).
	/// </summary>
	private static DateTime getEasterSunday(int year)
	{
		int a = year % 19;
		int b = year / 100;
		int c = year % 100;
		int d = b / 4;
		int e = b % 4;
		int f = (b + 8) / 25;
		int g = (b - f + 1) / 3;
		int h = (19 * a + b - d - g + 15) % 30;
		int i = c / 4;
		int k = c % 4;
		int l = (32 + 2 * e + 2 * i - h - k) % 7;
		int m = (a + 11 * h + 22 * l) / 451;
		int month = (h + l - 7 * m + 114) / 31;
		int day = ((h + l - 7 * m + 114) % 31) + 1;
		return new DateTime(year, month, day);
	}

	// Resources paths
	public static string getRoadResourceName(eRoadType type)
	{
		return "Roads/" + type.ToString();
	}

	public static string getRoadPatternResourceName(eRoadPatternType pattern)
	{
		return "RoadPatterns/" + pattern.ToString();
	}

	/// <summary>
	/// A type name without its leading '_' ("_1x1_fence" gives "1x1_fence").
	/// </summary>
	public static string getRoadObjectName(string typeName)
	{
		return typeName.StartsWith("_") ? typeName.Substring(1) : typeName;
	}

	public static string getRoadObjectResourceName(eRoadObjectType type)
	{
		return "GameObjects/" + type.ToString();
	}

	public static string getROGameObjectResName(eRoadObjectType type)
	{
		return "GameObjects/" + type.ToString();
	}

	public static string getObstacleResourceName(eObstacleType type, eRoadTheme theme)
	{
		return "Theme" + theme.ToString() + "/Obstacles/" + type.ToString();
	}

	public static string getParticleResName(Constants.eParticelType type)
	{
		return "Particles/" + type.ToString();
	}
}
