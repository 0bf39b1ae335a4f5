/*
 * Swaps its own object for the crate prefab at the index stored by Load when an Activator calls
 * Action.
 */
using UnityEngine;

public class Empty : EditorBehaviour, ILoad {
	
	private string info;

	public Empty(){
		
	}

	public void Action(){
		Info.map.SwitchAndReplaceObject(base.transform, Info.stock.skrzynki[int.Parse(info)]);
	}

	public void Load(string info){
		this.info = info;
	}
}
