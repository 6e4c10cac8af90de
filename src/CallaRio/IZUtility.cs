using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CallaRio
{
    /// <summary>
    /// Shared helpers: angles, real-time waits, character prefabs and the chosen character's
    /// parameters in PlayerPrefs, purchase state and particle scaling.
    /// </summary>
    public static class IZUtility
    {
        /// <summary>
        /// Start size and total factor of each scaled particle system, so undoing a scale gives
        /// back the exact size.
        /// </summary>
        private static Dictionary<ParticleSystem, KeyValuePair<float, double>> particleScales = new Dictionary<ParticleSystem, KeyValuePair<float, double>>();

        /// <summary>
        /// Unsigned angle in degrees between a forward and a direction.
        /// </summary>
        public static float Angle(Vector3 fwd, Vector3 dir)
        {
            return Vector3.Angle(fwd, dir);
        }

        /// <summary>
        /// Waits in unscaled time, so it also ends while Time.timeScale is 0.
        /// </summary>
        public static IEnumerator WaitForRealSeconds(float time)
        {
            float end = Time.realtimeSinceStartup + time;
            while (Time.realtimeSinceStartup < end)
            {
                yield return null;
            }
        }

        public static GameObject LoadPrefabFromResources(string name)
        {
            return Resources.Load(ConstantKey.R_CharacterPath + "/" + name) as GameObject;
        }

        /// <summary>
        /// The character chosen on the selection screen, or the default character when none was
        /// stored.
        /// </summary>
        public static Parameters GetCharacterParameterFromPP()
        {
            string json = PlayerPrefs.GetString(ConstantKey.PP_CharacterName);
            if (string.IsNullOrEmpty(json))
            {
                Parameters result = new Parameters();
                result.characterName = ConstantKey.K_DefaultCharacterName;
                return result;
            }
            return Parameters.FromJSONObject(json);
        }

        public static void SetCharacterParameterIntoPP(Parameters param)
        {
            PlayerPrefs.SetString(ConstantKey.PP_CharacterName, param.ToJSONObject().ToString());
        }

        /// <summary>
        /// Whether the purchase with this IAP id was recorded (PlayerPrefs int 1 under the id).
        /// </summary>
        public static bool GetPremium(string id)
        {
            return PlayerPrefs.GetInt(id, 0) == 1;
        }

        /// <summary>
        /// Multiplies the start size of every particle system in go and its children by factor.
        /// </summary>
        public static void ParticlesScale(GameObject go, float factor)
        {
            foreach (ParticleSystem ps in go.GetComponentsInChildren<ParticleSystem>(true))
            {
                KeyValuePair<float, double> scale;
                if (!particleScales.TryGetValue(ps, out scale))
                {
                    scale = new KeyValuePair<float, double>(ps.startSize, 1d);
                }
                double total = scale.Value * factor;
                if (Math.Abs(total - 1d) < 1e-6)
                {
                    particleScales.Remove(ps);
                    ps.startSize = scale.Key;
                }
                else
                {
                    particleScales[ps] = new KeyValuePair<float, double>(scale.Key, total);
                    ps.startSize = (float)(scale.Key * total);
                }
            }
        }
    }
}
