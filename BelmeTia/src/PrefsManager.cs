/*
 * Stores objects in PlayerPrefs as XML strings under a key. Save serializes with XmlSerializer and
 * writes the prefs out at once; Load returns default(T), such as null for classes, when the key is
 * absent.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;

public class PrefsManager {

	public PrefsManager ()
	{
	}

	public static void Save<T> (string name, T instance)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		using (StringWriter xml = new StringWriter()) {
			serializer.Serialize(xml, instance);
			PlayerPrefs.SetString (name, xml.ToString());
			PlayerPrefs.Save();
		}
	}
	
	public static T Load<T>(string name)
	{
		if (!PlayerPrefs.HasKey (name)) {
			return default(T);
		}

		XmlSerializer serializer = new XmlSerializer(typeof(T));
		using (StringReader reader = new StringReader (PlayerPrefs.GetString(name))) {
			return (T)serializer.Deserialize(reader);
		}
	}
}
