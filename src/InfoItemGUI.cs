/*
 * Copies each text field of an InfoItem into the matching label; all four labels and the passed
 * item must be set.
 */
using UnityEngine;

public class InfoItemGUI : MonoBehaviour {

    public UILabel title;
    public UILabel author;
    public UILabel year;
    public UILabel description;

    public void SetData (InfoItem infoItem) {
        title.text = infoItem.title;
        author.text = infoItem.author;
        description.text = infoItem.description;
        year.text = infoItem.year;

    }
	
}
