/*
 * Version details are held as public static strings, all of them text even where the value is a
 * number. Several fields repeat others in combined form. MajorMinorPatch joins Major, Minor and
 * Patch with dots, and InformationalVersion adds a plus sign and FullBuildMetaData to that.
 * AssemblySemFileVer appends CommitsSinceVersionSource as a fourth part. The fields are not
 * readonly, so code may change them at run time.
 */
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Coverage tools leave this class out of their results.
/// </summary>
[ExcludeFromCodeCoverage]
internal static class GitVersionInformation
{
    public static string Major = "0";
    public static string Minor = "1";
    public static string Patch = "0";
    public static string PreReleaseTag = "";
    public static string PreReleaseTagWithDash = "";
    public static string PreReleaseLabel = "";
    public static string PreReleaseLabelWithDash = "";
    public static string PreReleaseNumber = "";
    public static string WeightedPreReleaseNumber = "60000";
    public static string BuildMetaData = "";
    public static string BuildMetaDataPadded = "";
    public static string FullBuildMetaData = "Branch.master.Sha.493ae2dde1c46f6e5510b697e8719514948d15c0";
    public static string MajorMinorPatch = "0.1.0";
    public static string SemVer = "0.1.0";
    public static string LegacySemVer = "0.1.0";
    public static string LegacySemVerPadded = "0.1.0";
    public static string AssemblySemVer = "0.1.0";
    public static string AssemblySemFileVer = "0.1.0.63";
    public static string FullSemVer = "0.1.0";
    public static string InformationalVersion = "0.1.0+Branch.master.Sha.493ae2dde1c46f6e5510b697e8719514948d15c0";
    public static string BranchName = "master";
    public static string EscapedBranchName = "master";
    public static string Sha = "493ae2dde1c46f6e5510b697e8719514948d15c0";
    public static string ShortSha = "493ae2d";
    public static string NuGetVersionV2 = "0.1.0";
    public static string NuGetVersion = "0.1.0";
    public static string NuGetPreReleaseTagV2 = "";
    public static string NuGetPreReleaseTag = "";
    public static string VersionSourceSha = "493ae2dde1c46f6e5510b697e8719514948d15c0";
    public static string CommitsSinceVersionSource = "63";
    /// <summary>
    /// The commit count widened to four digits with leading zeros.
    /// </summary>
    public static string CommitsSinceVersionSourcePadded = "0063";
    public static string UncommittedChanges = "0";
    public static string CommitDate = "2023-11-27";
}
