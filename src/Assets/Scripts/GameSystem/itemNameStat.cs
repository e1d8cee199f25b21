/// <summary>
/// A plain record that pairs an id string with a name string.
/// </summary>
public class itemNameStat {

	public string id;
	public string name;
}
