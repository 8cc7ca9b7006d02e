using System;

/// <summary>
/// Constants for the particular build used for the game's build info menu. 
/// Adjust these constants depending on which you intend to build - they will not change automatically.
/// </summary>

// Set-up instructions
// 1: Set the version and release type to your respective constant values
// 2: Set the platform depending on what you are pushing out
// 3: Set buildDate to the date and time of the build
// 4: Pray it builds

public static class BuildConstants
{
    /// <summary>
    /// System.Version parses at most four parts, so this five-part value stays a string.
    /// </summary>
    public const string version = "0.14.0.5.2";
    /// <summary>
    /// Built from a raw tick count (100-nanosecond units), so replace the number for each build.
    /// </summary>
    public static readonly DateTime buildDate = new DateTime(638432609688623154L);

    /// <summary>
    /// These are const, so changing targets means editing here and recompiling.
    /// </summary>
    public const ReleaseType releaseType = ReleaseType.Main;
    public const Platform platform = Platform.iOS;
    public const Architecture architecture = Architecture.iOS;
    public const Distribution distribution = Distribution.None;

    /// <summary>
    /// None comes first in each enum, making it the default value 0.
    /// </summary>
    public enum Architecture { None, Windows_x86, macOS, Linux_x64, iOS, Android, WebGL }
    public enum Distribution { None } // No distrib partners for now so this is kinda useless
    public enum Platform { None, PC, macOS, Linux, iOS, Android, WebGL }

    // Don't expect us to be on releaseType "None" unless we skip development and go straight internal or something 
    public enum ReleaseType { None, Main }
}
