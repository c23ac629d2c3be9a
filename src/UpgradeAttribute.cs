using UnityEngine;
using System;

/// <summary>
/// Marks the property for upgrading using specific ID.
/// Parent class must have a function of type 'UpgradeInfo GetBasicInfo()'
/// The definition of upgrade field (type, requirements, level etc) is done by UpgradeManager and XML
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class UpgradeAttribute : Attribute
{
	public string UpgradeID;

	public UpgradeAttribute (string upID)
	{
		UpgradeID = upID;
	}
}
