/*
 * Wraps PlayerPrefs with separate string, int and float caches so each key is read from storage
 * once until ClearAll empties them, and tracks unsaved writes. Reads fill the cache on first
 * access; writes update both the cache and PlayerPrefs and set the dirty flag, and SaveAll flushes
 * to disk only while that flag is set. A key read as two types is cached twice.
 */
using UnityEngine;
using System.Collections.Generic;




public static class SaveHandler
{
	private static Dictionary<string, string> _str_cache = new Dictionary<string, string>();
	private static Dictionary<string, int> _int_cache = new Dictionary<string, int>();
	private static Dictionary<string, float> _float_cache = new Dictionary<string, float>();
	
	private static bool _dirty = false;
	public static bool Dirty {get { return _dirty; }}

	
	
	// READING
	public static string ReadString(string key, string default_value = "")
	{
		if( ! _str_cache.ContainsKey(key))
		{
			// The default is cached along with stored values, so a later read of a missing key
			// with another default still returns the first default.
			_str_cache.Add(key, PlayerPrefs.GetString(key, default_value));
		}
		return _str_cache[key];
	}
	
	
	public static int ReadInt(string key, int default_value = 0)
	{
		if( ! _int_cache.ContainsKey(key)) {
			_int_cache.Add(key, PlayerPrefs.GetInt(key, default_value));
		}
		return _int_cache[key];
	}
	
	
	public static float ReadFloat(string key, float default_value = 0.0f)
	{
		if( ! _float_cache.ContainsKey(key)) {
			_float_cache.Add(key, PlayerPrefs.GetFloat(key, default_value));
		}
		return _float_cache[key];
	}
	
	
	
	// WRITING
	public static void WriteString(string key, string value)
	{
		_dirty = true;
		
		if(_str_cache.ContainsKey(key)) {
			_str_cache[key] = value;
		} else {
			_str_cache.Add(key, value);
		}
		PlayerPrefs.SetString(key, value);
	}
	
	
	public static void WriteInt(string key, int value)
	{
		_dirty = true;
		
		if(_int_cache.ContainsKey(key)) {
			_int_cache[key] = value;
		} else {
			_int_cache.Add(key, value);
		}
		PlayerPrefs.SetInt(key, value);
	}
	
	
	public static void WriteFloat(string key, float value)
	{
		_dirty = true;
		
		if(_float_cache.ContainsKey(key)) {
			_float_cache[key] = value;
		} else {
			_float_cache.Add(key, value);
		}
		PlayerPrefs.SetFloat(key, value);
	}
	
	
	
	public static void ClearAll()
	{
		_dirty = true;
		
		_str_cache.Clear();
		_int_cache.Clear();
		_float_cache.Clear();
		
		PlayerPrefs.DeleteAll ();
	}
	
	
	public static void SaveAll() 
	{
		if (Dirty) {
			PlayerPrefs.Save ();
			_dirty = false;
		}
	}
}
