/*
 * A serializable setting: display names sit in Options and matching values in a typed list, and
 * CurrentValueIndex points into both.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Setting{
	public string ShortCode;
	public string Name;
	public List<string> Options;
	public List<int> IntValues;
    public List<float> FloatValues;
    public List<string> StringValues;
	public int CurrentValueIndex;

    /// <summary>
    /// The first list that is not null wins, checked in the order ints, strings, floats, even when
    /// that list is empty.
    /// </summary>
    public int GetNumberOfOptions() {
        if (IntValues != null) {
            return IntValues.Count;
        } else if (StringValues != null) {
            return StringValues.Count;
        } else if (FloatValues != null) {
            return FloatValues.Count;
        }
        return 0;
    }

    /// <summary>
    /// Selects the first matching entry and falls back to index 0 when nothing matches; the float
    /// overload compares exactly.
    /// </summary>
    public void UpdateValue(int value){
		for (int i = 0; i < IntValues.Count; i++) {
			if (IntValues [i] == value) {
				CurrentValueIndex = i;
				return;
			}
		}
		CurrentValueIndex = 0;
	}

	public void UpdateValue(string value){
		for (int i = 0; i < StringValues.Count; i++) {
			if (StringValues [i] == value) {
				CurrentValueIndex = i;
				return;
			}
		}
		CurrentValueIndex = 0;
	}

    public void UpdateValue(float value) {
        for (int i = 0; i < FloatValues.Count; i++) {
            if (FloatValues[i] == value) {
                CurrentValueIndex = i;
                return;
            }
        }
        CurrentValueIndex = 0;
    }

    /// <summary>
    /// Adds to Options and to the value list together, so their indices stay aligned.
    /// </summary>
    public void AddOption(string name, float value) {
        Options.Add(name);
        FloatValues.Add(value);
    }

    public void AddOption(string name, int value) {
        Options.Add(name);
        IntValues.Add(value);
    }

    public void AddOption(string name, string value) {
        Options.Add(name);
        StringValues.Add(value);
    }
}
