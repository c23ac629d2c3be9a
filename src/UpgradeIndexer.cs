/*
 * Collects the upgrade properties of one object by reflection and gives read and write access to
 * them by upgrade ID. The constructor wraps each property marked with an UpgradeAttribute in an
 * UpgradeInfo. It stores that same object in both a dictionary and a list. The dictionary serves
 * lookups, bulk get and set, reset and enumeration. The list gives RandomUpgrade positional
 * access.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public class UpgradeIndexer : IEnumerable<UpgradeInfo> {


	/// <summary>
	/// Keyed by the attribute's UpgradeID; a duplicate ID makes Add throw in the constructor.
	/// </summary>
	private Dictionary<string, UpgradeInfo> upgradeDict = new Dictionary<string, UpgradeInfo>();
	private List<UpgradeInfo> upgradeList = new List<UpgradeInfo>();

	public UpgradeIndexer(object sourceObject) {
		
		Type t = sourceObject.GetType();
		
		PropertyInfo[] infos = t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
		
		foreach ( PropertyInfo info in infos) {
			
			object[] attribs = info.GetCustomAttributes(typeof(UpgradeAttribute), true);
			
			if (attribs.Length > 0) {
				
				// Only the first UpgradeAttribute on a property is used.
				UpgradeAttribute attrib = attribs[0] as UpgradeAttribute;
				
				UpgradeInfo ui = new UpgradeInfo(sourceObject, info, attrib);
				
				upgradeDict.Add(attrib.UpgradeID, ui);
				upgradeList.Add(ui);
				
			}
			
		}
	}



	#region IEnumerable implementation
	IEnumerator IEnumerable.GetEnumerator ()
	{
		return GetEnumerator();
	}
	#endregion


	/// <summary>
	/// An unknown key logs a warning; the getter then returns 0 and the setter changes nothing.
	/// </summary>
	public int this[string key] {
		


		
		get {
			
			UpgradeInfo val;
			
			if (upgradeDict.TryGetValue(key, out val)) {
				return val.Value;
			}
				
			Debug.LogWarning("Unknown upgrade type " + key);
			return 0;
				
		}


		
		set {
			
			UpgradeInfo val;
			
			if (upgradeDict.TryGetValue(key, out val)) {
				val.Value = value;
			} else {
				Debug.LogWarning("Unknown upgrade type " + key);
			}
				
		}

	}
	

	/// <summary>
	/// Builds a new dictionary each call, so later changes to the returned snapshot don't reach the
	/// upgrades.
	/// </summary>
	public Dictionary<string, int> GetAllUpgrades() {
		Dictionary<string, int> dict = new Dictionary<string, int>(upgradeDict.Count);
		
		foreach(KeyValuePair<string, UpgradeInfo> kvp in upgradeDict) {
			dict.Add(kvp.Key, kvp.Value.Value);
		}
		
		return dict;
		
	}
	
	/// <summary>
	/// Only keys present in the input are written, and unknown ones are skipped with a warning.
	/// </summary>
	public void SetAllUpgrades(Dictionary<string, int> upgrades) {

		foreach(KeyValuePair<string, int> kvp in upgrades) {
			
			this[kvp.Key] = kvp.Value;

		}

	}
	
	public void ResetAll() {
		foreach(KeyValuePair<string, UpgradeInfo> kvp in upgradeDict) {
			
			kvp.Value.Reset();
			
		}
	}
	
	
	/// <summary>
	/// Sums how far each upgrade is above its default, e.g. values 3 and 1 with defaults 1 and 1
	/// give 2 + 0 = 2.
	/// </summary>
	public int UpgradeCount {
		get {
			
			int result = 0;
			
			foreach(UpgradeInfo ui in upgradeList) {
				
				result += ui.Value - ui.DefaultValue;
				
			}
			
			return result;
		}
	}
	
	/// <summary>
	/// Upgrades a random component.
	/// </summary>
	/// <returns>
	/// True if upgrade is possible, otherwise false.
	/// </returns>
	public bool RandomUpgrade( int maxLevel ) {
		
		int count = upgradeDict.Count;
		int index = UnityEngine.Random.Range(0, count);
		
		for (int i=0; i<count; ++i) {
			
			UpgradeInfo ui = upgradeList[index];
			
			int val = ui.Value;
			
			if (val < ui.MaxLevel && val < maxLevel) {
				ui.Value++;
				return true;
			}
			
			index++;
			if (index >= count) {
				index = 0;
			}
		}
		
		return false;
		
	}




	#region IEnumerable implementation
	/// <summary>
	/// Enumerates in dictionary order, which need not match the list order.
	/// </summary>
	public IEnumerator<UpgradeInfo> GetEnumerator ()
	{
		foreach(KeyValuePair<string, UpgradeInfo> kvp in upgradeDict) {
			
			yield return kvp.Value;
			
			
		}
	}
	#endregion
}
