using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Copies localized texts into PlayerPrefs under each word key, then loads the AR camera scene.
/// </summary>
public class LanguageManager : MonoBehaviour {

	string currentCountry;
    [System.Serializable]
    public class ClassList
	{
		public string word;
		public int[] AnIntArray = new int[0]; // An int array that has 0 elements by default
	}

	public List<ClassList> MyList = new List<ClassList>(1); // This is where we keep track of the items, just like a normal list

	void AddNew() // This appends an item to the list
	{
		MyList.Add (new ClassList());
	}
	
	void Remove (int index) // This removes an item from the list by index
	{
		MyList.RemoveAt (index);
	}

	void Awake () {

		if (PlayerPrefs.HasKey ("CountryCode")) 
		{
			currentCountry = PlayerPrefs.GetString("CountryCode");
		}
		else
		{
			// With no stored country, the Default folder of the system language is used.
			currentCountry = "Default";
		}

	}

	void Start()
	{
		foreach (var entry in MyList) 
		{
			// Lookup order: language and country, then language and Default, then English and
			// Default.
			TextAsset textAsset = Resources.Load("Text/"+Application.systemLanguage+"/"+currentCountry+"/"+entry.word) as TextAsset;
			if (textAsset != null)
			{
				string text = textAsset.text;
				PlayerPrefs.SetString(entry.word, text);
				Debug.Log(text);
			}
			else
			{
				textAsset = Resources.Load("Text/"+Application.systemLanguage+"/Default/"+entry.word) as TextAsset;
				if (textAsset != null)
				{
					string text = textAsset.text;
					PlayerPrefs.SetString(entry.word, text);
					Debug.Log(text);
				}
				else
				{
					// This last step is not null-checked, so the English Default text must exist
					// for every word.
					textAsset = Resources.Load("Text/English/Default/"+entry.word) as TextAsset;
					string text = textAsset.text;
					PlayerPrefs.SetString(entry.word, text);
					Debug.Log(text);
				}
			}	
		}

		Application.LoadLevel("ARCameraScene");
	}
}
