/// <summary>
/// Stores a colon-separated list of object ids from Load; Action triggers the Empty component on
/// each listed created object.
/// </summary>
public class Activator : EditorBehaviour, ILoad {
	private string info;

	public Activator(){
		
	}

	public void Action(){
		foreach(int id in Extensions.ToIntArray(this.info, ':')){
			Info.map.createdObjects[id].GetComponent<Empty>().Action();
		}
	}

	public void Load(string info){
		this.info = info;
	}

}
