using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;



public class InventoryItem {
	public string ID;
	public int Count;
	public InventoryItem(string id, int count) {
		this.ID = id;
		this.Count = count;
	}
	public override string ToString() {
		return Count.ToString() + " of " + ID;
	}
}

public class Inventory : IEnumerable<InventoryItem> {

	protected Dictionary<string, InventoryItem> _internalData = new Dictionary<string, InventoryItem>();

	IEnumerator IEnumerable.GetEnumerator() {
		return this.GetEnumerator();
	}
	
	public IEnumerator<InventoryItem> GetEnumerator() {
		foreach (var kvp in _internalData) {
			yield return kvp.Value;
		}
		yield break;
	}

	public int Count {
		get {
			return _internalData.Count;
		}
	}

	public override string ToString() {
		StringBuilder sb = new StringBuilder();
		foreach (var keyPair in _internalData) {
			sb.Append(keyPair.Value.ToString());
			sb.Append(",");
		}
		if (sb.Length > 0) {
			// Drops the trailing comma, e.g. "2 of a,1 of b".
			sb.Length--;
		}
		return sb.ToString();
	}

	/// <summary>
	/// add a number of the item in question
	/// </summary>
	/// <param name="item"></param>
	/// <param name="count"></param>
	public void Add(string item, int count) {
		this[item]+=count;
	}
	
	/// <summary>
	/// Add another inventory
	/// </summary>
	/// <param name="inv"></param>
	public void Add(Inventory inv) {
		foreach (InventoryItem item in inv) {
			this.Add(item.ID, item.Count);			
		}
	}
	
	/// <summary>
	/// Remove a number of the item in question
	/// </summary>
	/// <param name="item"></param>
	/// <param name="count"></param>
	public void Remove(string item, int count) {
		int cur = this[item];
		cur-=count;
		// Clamp floors the result at zero, so removing more than is held leaves 0 rather than a
		// negative count; e.g. 3 - 5 gives 0. The entry is kept with count 0.
		cur = Mathf.Clamp(cur, 0, cur);
		this[item] = cur;


	}
	
	/// <summary>
	/// remove all items from the given inventory
	/// </summary>
	/// <param name="inv"></param>
	public void Remove(Inventory inv) {
		foreach (InventoryItem item in inv) {
			this.Remove(item.ID, item.Count);			
		}	
	}

	public void RemoveZeroItems() {
		// Keys are collected first because removing from the dictionary while enumerating it would
		// throw.
		List<string> remove = new List<string>();
		foreach (var keyPair in _internalData) {
			if (keyPair.Value.Count == 0) {
				remove.Add(keyPair.Key);
			}
		}
		foreach (string key in remove) {
			_internalData.Remove(key);
		}
	}

	public void Clear() {
		_internalData.Clear();
	}


	/// <summary>
	/// A missing key reads as 0, and any write creates an entry, even a write of 0. Those zero
	/// entries still count toward Count until RemoveZeroItems runs.
	/// </summary>
	public int this[string key] {
		get {
			InventoryItem curItem;
			if (_internalData.TryGetValue(key, out curItem)) {
				return curItem.Count;
			} else {
				return 0;
			}
		}
		set {
			InventoryItem curItem;
			if (_internalData.TryGetValue(key, out curItem)) {
				curItem.Count = value;
			} else {
				_internalData[key] = new InventoryItem(key, value);
			}
		}
	}
	
	public bool ContainsAtLeast(string item, int count) {
		return this[item]>=count;
	}
	
	/// <summary>
	/// Checks if another inventory is contained within the first 
	/// </summary>
	/// <param name="inv"></param>
	/// <returns></returns>
	public bool ContainsAtLeast(Inventory inv) {
		// An empty inventory is always contained.
		foreach(InventoryItem item in inv) {
			if (!this.ContainsAtLeast(item.ID, item.Count)) {
				return false;
			}
		}
		return true;

	}
}
