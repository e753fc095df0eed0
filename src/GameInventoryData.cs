/*
 * Holds an item count and ItemID, plus the index of the slot it occupies.
 */
using UnityEngine;

public class GameInventoryData {

	public int count ;
	public ItemID itemID ;
	public int slotIndex ;
}
