// Stands in for the JSONObject library's JSONTemplates: Unity values to and from JSON objects.
using UnityEngine;

public static class JSONTemplates
{
    public static JSONObject FromColor(Color c)
    {
        JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
        obj.AddField("r", c.r);
        obj.AddField("g", c.g);
        obj.AddField("b", c.b);
        obj.AddField("a", c.a);
        return obj;
    }

    // Components missing from the object stay 0.
    public static Color ToColor(JSONObject obj)
    {
        Color c = new Color();
        if (obj == null)
            return c;
        obj.GetField(ref c.r, "r");
        obj.GetField(ref c.g, "g");
        obj.GetField(ref c.b, "b");
        obj.GetField(ref c.a, "a");
        return c;
    }
}
