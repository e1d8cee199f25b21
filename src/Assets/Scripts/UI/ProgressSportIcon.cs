/*
 * Animates one stat bar on the sport results screen. StartView picks the stat limit matching the
 * object's name, then SetNextStat ticks every 0.1 s and advances steps by unit until it reaches
 * plusStat. SetFinalStat is timed so the run takes about fullTimes seconds; it sets the sibling
 * "_now" slider to (startStat + plusStat) / limit.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Xml.Serialization;


public class ProgressSportIcon : MonoBehaviour {

	public long startStat;
	public long plusStat;

	private long steps;

	private float myStat;
	public DataSet dataSet;

	private Text statText;
	private float times=0.1f;
	private float fullTimes=3f;

	private bool finished;

	public SportPanel mother;

	private long unit=1;
	public void StartView(){
		dataSet = mother.dataSet;

		switch (gameObject.name) {
		case "stat_0": myStat = dataSet.limitHP;
			break;
		case "stat_1": myStat = dataSet.limitMP;
			break;
		case "stat_2": myStat = dataSet.limitSP;
			break;
		case "stat_3": myStat = dataSet.limitSTR;
			break;
		case "stat_4": myStat = dataSet.limitAGT;
			break;
		case "stat_5": myStat = dataSet.limitDEF;
			break;

		}

		finished = false;
		times = 0.1f;
		steps = 0;

		// Splits the gain into about 14 ticks: plusStat 70 gives unit 5, and any gain under 14
		// gives 1.
		unit = (long)(plusStat / 14f);
		if (unit < 1) {
			unit = 1;
		}

		// A gain of exactly 1 skips the ticking and waits the full time.
		if (plusStat == 1) {
			Invoke ("SetFinalStat", fullTimes);
		} else {
			Invoke ("SetNextStat", 0.1f);
		}
	}
	void SetNextStat(){
		if (!finished) {
			if (steps < plusStat) {
				steps += unit;
				times += 0.1f;
				Invoke ("SetNextStat", 0.1f);
			} else {
				finished = true;
				// The time already spent ticking is subtracted so the whole animation stays close
				// to fullTimes.
				Invoke ("SetFinalStat", fullTimes-times);
			}
		}
	}
	void SetFinalStat(){
		mother.SetTodayStat ();
		finished = true;
		steps = plusStat;
		transform.parent.Find (gameObject.name + "_now").GetComponent<Slider> ().value =
			(startStat+ plusStat) / myStat;
	}

}
