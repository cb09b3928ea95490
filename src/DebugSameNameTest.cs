/*
 * Records each passed object's name joined with its instance ID in one static list shared across
 * all calls, then logs any entry that appears more than once.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugSameNameTest : MonoBehaviour {
	static List<string> _stringToTest = new List<string>();
	public static void LogObject(GameObject go)
	{
		_stringToTest.Add(go.name+go.GetInstanceID());
		
		if(_stringToTest.Count > 1)
		{
			for (int i = 0; i < _stringToTest.Count; i++) {
				for (int j = 0; j < _stringToTest.Count; j++) {

					// Both orders of a matching pair are visited, so a value stored twice is
					// logged twice on every call.
					if(i!=j && _stringToTest[i]==_stringToTest[j])
						Debug.Log(_stringToTest[j]);
				}
			}
		}
	}
}
