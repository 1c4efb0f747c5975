// Stand-in for the web portal's statistics service (Kongregate API): plain working replacement, written from the callers in src/.
using System.Collections.Generic;
using UnityEngine;

public static class Kongregate {
	public static List<KeyValuePair<string, int>> submitted = new List<KeyValuePair<string, int>>();

	public static void SubmitStatistic(string name, int value) {
		submitted.Add(new KeyValuePair<string, int>(name, value));
		Debug.Log("Kongregate statistic " + name + " = " + value);
	}
}
