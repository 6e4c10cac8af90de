using System;
using UnityEngine;
using System.Text;


namespace CallaRio
{
    [Serializable]
	public class Parameters
	{
        public string characterName;
        public string characterThumbPath;
        public float speed;
        public float strength;
        public float weight;
        public float health;
        public bool canDie;

        /// <summary>
        /// Any non-empty id marks the character as premium; the string list limits the choices
        /// shown in the Inspector.
        /// </summary>
        [StringList("NONE Premium_1 RemoveAds_2 DinosPack")]
        public string PP_IAP_ID_Premium;

        public int playerNumber;

        //So far, all of our models/prefabs have default pivot (root) in the middle of the towel where they are
        //placed initially... its no good to position them on iTween Path, pivoting on the pelvis
        //this new parameter is to fix that, if a model has an out of place pivot, or not a very good
        //scale... use this, and it will be fixed automatically
        public float scaleModelFactor = 0.1f;

        //this is configured so it's possible to turn off the fly feature for a specific character
        //in Add Ons unlocking...
        public bool canFly = true;


        /// <summary>
        /// Gets a JSONObject from this object
        /// </summary>
        /// <returns></returns>
        public JSONObject ToJSONObject()
        {
            return ToJSONObject(this);
        }

        /// <summary>
        /// Gets a JSONObject from a parameter object
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static JSONObject ToJSONObject(Parameters param)
        {
            // canDie, canFly and scaleModelFactor are not serialized, so a round trip through JSON
            // resets them to their defaults.
            JSONObject result = new JSONObject(JSONObject.Type.OBJECT);
            result.AddField("characterName",    param.characterName);
            result.AddField("characterThumbPath", param.characterThumbPath);
            result.AddField("speed",            param.speed);
            result.AddField("strength",         param.strength);
            result.AddField("weight",           param.weight);
            result.AddField("health",           param.health);
            // The premium id is stored under the key "isPremium" and read back from that same key.
            result.AddField("isPremium",        param.PP_IAP_ID_Premium);
            result.AddField("playerNumber",      param.playerNumber);

            return result;
        }

        /// <summary>
        /// Gets a parameter from the json object
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static Parameters FromJSONObject(JSONObject json)
        {
            Parameters result = new Parameters();
            // Null or non-object input gives a Parameters with default values rather than an
            // error.
            if(json != null && json.type == JSONObject.Type.OBJECT)
            {
                json.GetField(ref result.characterName,"characterName");
                json.GetField(ref result.characterThumbPath, "characterThumbPath");
                json.GetField(ref result.speed, "speed");
                json.GetField(ref result.strength, "strength");
                json.GetField(ref result.weight, "weight");
                json.GetField(ref result.health, "health");
                json.GetField(ref result.PP_IAP_ID_Premium, "isPremium");
                json.GetField(ref result.playerNumber, "playerNumber");
            }

            return result;
        }

        /// <summary>
        /// Parses the json object to this class
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static Parameters FromJSONObject(String json)
        {
            JSONObject result = new JSONObject(json);
            return FromJSONObject(result);
        }

        /// <summary>
        /// Shor version of the log
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder s = new StringBuilder();
            s.Append("CharacterName: ");
            s.Append(characterName);
            s.Append(" CharacterThumbPath: ");
            s.Append(characterThumbPath);
            s.Append(" PremiumKey: ");
            s.Append(PP_IAP_ID_Premium);
            s.AppendLine();
            s.Append(" Strength: ");
            s.Append(strength);
            s.Append(" Weight: ");
            s.Append(weight);
            s.Append(" Speed: ");
            s.Append(speed);

            return s.ToString();
        }
    }
}
