/*
 * Records whether a slot is open and which UnitID it holds, through two setters.
 */
using UnityEngine;

public class SlotData {

	public UnitID allocatedUnitID ;
	public bool isOpen ;

	public void SetAllocateUnitID(UnitID unitID) {
		this.allocatedUnitID = unitID ;
	}

	public void SetOpen(bool isOpen) {
		this.isOpen = isOpen ;
	}
}
