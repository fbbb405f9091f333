/*
 * Holds one requirement check's amounts; it passes when nothing is missing, and only resource
 * requirements with certain keys are overrideable.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

public sealed class RequirementResult
{
	public BuildRequirementType Type;
	public string Key;
	public long Missing = 0;
	public long Required = 0;
	public long Have = 0;
	public bool Passed { get { return this.Missing <= 0; } }
	public bool IsOverrideable { get { return Type == BuildRequirementType.RESOURCE && (Key.StartsWith("TYPE_") || Key == "final_upgrade"); } }
}
