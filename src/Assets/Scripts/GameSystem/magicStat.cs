/// <summary>
/// A plain record of seven strings, shake settings included, with no methods.
/// </summary>
public class magicStat {

	public string ID;
	public string prop;
	public string needItem;
	public string circleSound;
	public string shakeTiming;
	public string shakePower;
	public string shakeTime;
}
