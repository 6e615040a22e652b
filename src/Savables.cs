/*
 * Typed persistent values kept in VariableManager's shared JSON record under a key built from a
 * save type and id. Each subclass sets its type name in its constructor. Value reads from or
 * writes to the record, storing the default first when the key is absent. Vectors and bool lists
 * are stored as nested JSON objects.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class Savable
{
	public string id;
	public bool IsGlobal;
	protected string _saveType;
	/// <summary>
	/// Global keys are type_id; others add the current level name, e.g. id door of a boolean in
	/// level Town gives Town_boolean_door, so one id in two levels stays separate.
	/// </summary>
	public string ID{
		get{	
			if (IsGlobal)
				return _saveType + "_" + id;
			else
				return Application.loadedLevelName+"_"+_saveType + "_" + id;
		}
	}
}

[Serializable]
public class SavableBoolean : Savable
{
	public bool defaultValue;
	public bool ValueForTest;
	public SavableBoolean(){
		_saveType = "boolean";
	}
	/// <summary>
	/// Reading a missing key stores defaultValue, so the record gains an entry on first read. Of
	/// all setters, only boolean, float and string also pass the value to ParseManager.SetData.
	/// </summary>
	public bool Value{
		get{
			if (!VariableManager.JsonRecord.HasField (ID)) {
				VariableManager.JsonRecord.SetField (ID, defaultValue);
			}
			return VariableManager.JsonRecord [ID].b;
		}set{
			VariableManager.JsonRecord.SetField (ID, value);
			ParseManager.SetData (ID, value);
		}
	}
}

[Serializable]
public class SavableFloat : Savable
{
	public float defaultValue;
	public float ValueForTest;
	public SavableFloat(){
		_saveType = "float";
	}
	public float Value{
		get{
			if (!VariableManager.JsonRecord.HasField (ID)) {
				VariableManager.JsonRecord.SetField (ID, defaultValue);
			}
			return VariableManager.JsonRecord [ID].n;
		}set{
			VariableManager.JsonRecord.SetField (ID, value);
			ParseManager.SetData (ID, value);
		}
	}
}

[Serializable]
public class SavableString : Savable
{
	public string defaultValue;
	public string ValueForTest;
	public SavableString(){
		_saveType = "string";
	}
	public string Value{
		get{
			if (!VariableManager.JsonRecord.HasField (ID)) {
				VariableManager.JsonRecord.SetField (ID, defaultValue);
			}
			return VariableManager.JsonRecord [ID].str;
		}set{
			VariableManager.JsonRecord.SetField (ID, value);
			ParseManager.SetData (ID, value);
		}
	}
}

[Serializable]
public class SavableBooleanList : Savable
{	
	public List<bool> defaultValue;
	public List<bool> ValueForTest;
	public SavableBooleanList(){
		_saveType = "booleanList";
	}
	public List<bool> Value{
		get{
			if (!VariableManager.JsonRecord.HasField (ID)) {
				SetBoolList (defaultValue);
			}
			return GetBoolList ();
		}set{
			SetBoolList (value);
		}
	}

	/// <summary>
	/// Stores the list as an object keyed item0, item1 and so on; e.g. [true, false] becomes
	/// {item0: true, item1: false}.
	/// </summary>
	void SetBoolList(List<bool> boolList)
	{
		JSONObject j = new JSONObject ();
		for (int i = 0; i < boolList.Count; i++) {
			j.SetField ("item" + i, boolList [i]);
		}
		VariableManager.JsonRecord.SetField (ID, j);
	}

	/// <summary>
	/// Reads from item0 upward for as many fields as the object has, stopping at the first missing
	/// key.
	/// </summary>
	List<bool> GetBoolList()
	{
		JSONObject j = VariableManager.JsonRecord [ID];
		List<bool> boolList = new List<bool> ();
		for (int i = 0; i < j.Count; i++) {
			if (j.HasField ("item" + i)) {
				boolList.Add (j ["item" + i].b);
			} else {
				break;
			}
		}
		return boolList;
	}
}

[Serializable]

public class SavableVec2 : Savable
{
	public Vector2 defaultValue;
	public Vector2 ValueForTest;
	public SavableVec2(){
		_saveType = "vec2";
	}
	public Vector2 Value{
		get{
			if (!VariableManager.JsonRecord.HasField (ID)) {
				SetVec2 (defaultValue);
			}
			return GetVec2 ();
		}set{
			SetVec2 (value);
		}
	}

	/// <summary>
	/// Stored as an object with x and y fields, read back as numbers by GetVec2.
	/// </summary>
	void SetVec2(Vector2 value)
	{
		JSONObject j = new JSONObject ();
		j.SetField ("x", value.x);
		j.SetField ("y", value.y);
		VariableManager.JsonRecord.SetField (ID, j);
	}

	Vector2 GetVec2()
	{
		JSONObject j = VariableManager.JsonRecord [ID];
		return new Vector2 (j["x"].n, j["y"].n);
	}
}

[Serializable]
public class SavableVec3 : Savable
{
	public Vector3 defaultValue;
	public Vector3 ValueForTest;
	public SavableVec3(){
		_saveType = "vec3";
	}
	public Vector3 Value{
		get{
			if (!VariableManager.JsonRecord.HasField (ID)) {
				SetVec3 (defaultValue);
			}
			return GetVec3 ();
		}set{
			SetVec3 (value);
		}
	}

	void SetVec3(Vector3 value)
	{
		JSONObject j = new JSONObject ();
		j.SetField ("x", value.x);
		j.SetField ("y", value.y);
		j.SetField ("z", value.z);
		VariableManager.JsonRecord.SetField (ID, j);
	}

	Vector3 GetVec3()
	{
		JSONObject j = VariableManager.JsonRecord [ID];
		return new Vector3 (j["x"].n, j["y"].n, j["z"].n);
	}
}
