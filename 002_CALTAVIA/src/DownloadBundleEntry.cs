/*
 * A plain serializable record of four public fields, filled by Unity serialization.
 */
using System;

[Serializable]
public class DownloadBundleEntry
{
	public string Id;
	public string FileName;
	public string DisplayName;
	public int Version;
}
