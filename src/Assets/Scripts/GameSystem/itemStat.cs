/// <summary>
/// A plain record of seven strings, cost and power among them, with no methods.
/// </summary>
public class itemStat {

	public string id;
	public string spriteName;
	public string type;
	public string power;
	public string needItem;
	public string area;
	public string cost;
}
