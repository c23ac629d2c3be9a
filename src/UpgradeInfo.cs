/*
 * Wraps one int property of an object, tagged by an UpgradeAttribute, and reads its default value,
 * max level and name from UpgradeManager at construction. Setting Value writes through reflection
 * and clears the cached cost, so the next read of UpgradeCosts asks UpgradeManager again for the
 * new level.
 */
using UnityEngine;
using System.Reflection;

public class UpgradeInfo
{
	protected PropertyInfo pInfo;
	protected object attachedObject;
	protected string upgradeID;
	protected Inventory upgradeCosts = null;

	public UpgradeInfo (object obj, PropertyInfo prop, UpgradeAttribute attributeData)
	{
		pInfo = prop;
		attachedObject = obj;
		upgradeID = attributeData.UpgradeID;

		DefaultValue = UpgradeManager.GetDefaultValue(upgradeID);
		MaxLevel = UpgradeManager.GetMaxLevel(upgradeID);
		Name = UpgradeManager.GetName(upgradeID);

	}
	public int Value
	{
		get
		{
			// Unboxing cast: the property must be an int or this throws.
			return (int)pInfo.GetValue(attachedObject, null);
		}
		set
		{
			pInfo.SetValue(attachedObject, value, null);
			upgradeCosts = null;
		}
	}
	public int DefaultValue
	{
		get;
		private set;
	}
	public int MaxLevel
	{
		get;
		private set;
	}
	public string Name
	{
		get;
		private set;
	}
	public string InfoString
	{
		get
		{
			return Name + " " + Value.ToString();
		}
	}
	public void Reset ()
	{
		Value = DefaultValue;
	}
	public Inventory UpgradeCosts
	{
		get
		{
			if (upgradeCosts == null)
			{
				upgradeCosts = UpgradeManager.GetUpgradeCost(upgradeID, Value);
			}
			return upgradeCosts;
		}
	}
}
