using System.Collections.Generic;
using UnityEngine;

public static class ProbabilityCalclator
{
	/// <summary>
	/// Draws one key, each with the chance of its value over the sum of the values, so a zero
	/// value is never drawn.
	/// </summary>
	public static int DetermineFromDict(Dictionary<int, int> dict)
	{
		int total = 0;
		foreach(var pair in dict){
			total += pair.Value;
		}
		float value = Random.Range(0.0f, total);
		int key = 0;
		foreach(var pair in dict){
			if(pair.Value <= 0){
				continue;
			}
			key = pair.Key;
			value -= pair.Value;
			if(value < 0){
				break;
			}
		}
		return key;
	}
}
