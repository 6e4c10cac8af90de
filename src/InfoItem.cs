/*
 * Serializable record of the four text fields shown for an item. The constructor sets each one;
 * otherwise each defaults to an empty string.
 */
using UnityEngine;

[System.Serializable]
public class InfoItem {

    public string title = "";
    public string author = "";
    public string year = "";
    public string description = "";

    public InfoItem(string title, string author, string year, string description)
    {
        this.title = title;
        this.author = author;
        this.year = year;
        this.description = description;
    }
}
