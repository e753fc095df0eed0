/*
 * Holds a count of one item, identified by its ItemID, with no behavior.
 */
using UnityEngine;

public class CharInventoryData {

	public int count ;
	public ItemID itemID ;
}
