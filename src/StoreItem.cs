/*
 * Holds an item number, a StoreBuffType and a finish date as a string.
 */
using UnityEngine;

public class StoreItem {

	public int itemNo ;
	public StoreBuffType itemBuffType ;
	public string finishDate ;
}
