/*
 * Property attribute that attaches a preference name string to a field.
 */
using UnityEngine;

public class EditorPrefsName : PropertyAttribute 
{
	public string preffName;

	public EditorPrefsName(string preffName){
		this.preffName = preffName;
	}
}
