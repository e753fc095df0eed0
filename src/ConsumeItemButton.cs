/*
 * Holds three label references for a consumable item button and has no behavior.
 */
using UnityEngine;

public class ConsumeItemButton : MonoBehaviour {
	public UILabel title;
	public UILabel content;
	public UILabel jewel;

	void Start () {
	}
	
	void Update () {
	}
}
