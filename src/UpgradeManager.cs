/*
 * Loads the "upgrades" text resource into a shared static XmlDocument and answers per-upgrade
 * queries with XPath against Upgrade elements whose ID child matches. Lookups call Init themselves
 * if the document isn't loaded yet. Init throws when the resource is missing.
 */
using UnityEngine;

using System;
using System.IO;
using System.Xml;


public class UpgradeManager {
	
	protected static XmlDocument xmlData;
	
	public static void Init() {
		
		TextAsset s = Resources.Load("upgrades", typeof(TextAsset)) as TextAsset;

		if (s == null) {
			throw new Exception("Can't find upgrades!!!");
		}
		
		StringReader stringReader = new StringReader(s.text);
		// One character is read and discarded, so parsing starts at the text's second character.
		stringReader.Read();
		

		xmlData = new XmlDocument();
		// With no resolver, external resources referenced by the XML are not fetched.
		xmlData.XmlResolver = null;
		xmlData.Load(stringReader);
	}


	protected static XmlNode GetUpgradeNode(string upgradeID) {
		
		if (xmlData == null) {
			Init();
		}
		
		string query = @"//Upgrades/Upgrade[ID='"+upgradeID+@"']";
		
		return xmlData.SelectSingleNode(query);
	}
	
	
	/// <summary>
	/// A missing upgrade logs an error and returns 0, not def. A missing child returns def.
	/// Non-integer text makes Int32.Parse throw.
	/// </summary>
	protected static int GetIntValue(string id, string valueId, int def = 0) {
		
		XmlNode node = GetUpgradeNode(id);
		
		
		if (node == null) {
			Debug.LogError("Can't find " + id + " in the upgrademanager data!");
			return 0;
		}

		node = node.SelectSingleNode(valueId);
		
		if (node == null) {
			return def;
		}
		
		return Int32.Parse(node.InnerText);
		
	}

	protected static string GetStringValue(string id, string valueId, string def = null) {
		
		XmlNode node = GetUpgradeNode(id);
		
		if (node == null) {
			Debug.LogError("Can't find " + id + " in the upgrademanager data!");
			return null;
		}
		
		node = node.SelectSingleNode(valueId);
		
		if (node == null) {
			return def;
		}
		
		return node.InnerText;
		
	}

	public static int GetDefaultValue(string id) {
		return GetIntValue(id, "DefaultValue");
	}

	public static int GetMaxLevel(string id) {
		return GetIntValue(id, "MaxLevel");
	}

	public static string GetName(string id) {
		return GetStringValue(id, "Name");
	}
	
	public static string GetDescription(string id) {
		return GetStringValue(id, "Description");
	}

	
	/// <summary>
	/// Selects the Cost entry whose Level equals level and turns every other child into an
	/// inventory entry named after the element. For example, Level 2 and Metal 5 give Metal 5.
	/// Returns null when the upgrade or level is absent.
	/// </summary>
	public static Inventory GetUpgradeCost(string id, int level) {
		
		XmlNode node = GetUpgradeNode(id);
		
		
		if (node == null) {
			Debug.LogError("Can't find " + id + " in the upgrademanager data!");
			return null;
		}

	
		node = node.SelectSingleNode("Costs/Cost[Level='"+level+"']");
		
		if (node == null) {
			return null;
		}
		
		Inventory inventory = new Inventory();
		
		foreach(XmlNode subnode in node) {
			
			if (subnode.Name == "Level") {
				continue;
			}
			
			inventory.Add(subnode.Name, Int32.Parse(subnode.InnerText));

		}

		return inventory;
		
		
	}

}
