/*
 * Supplies values for the GUNNAME, ROUND, VALUE and STATIC parameters to I2 Localization while
 * enabled, by registering itself in LocalizationManager.ParamManagers. SetParameters stores the
 * values that GetParameterValue later returns; it does not itself re-run localization.
 */
using UnityEngine;
using I2.Loc;
using System;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class GlobalLocalizationParam : MonoBehaviour, ILocalizationParamsManager
    {
        private int _value, _round;
        private string _gunName, _staticString;

        public virtual void OnEnable()
        {
            // The Contains check avoids duplicate registration, and LocalizeAll(true) runs only
            // when this component was actually added, refreshing texts to use its values.
            if(!LocalizationManager.ParamManagers.Contains(this))
            {
                LocalizationManager.ParamManagers.Add(this);
                LocalizationManager.LocalizeAll(true);
            }
        }

        public virtual void OnDisable()
        {
            LocalizationManager.ParamManagers.Remove(this);
        }

        public virtual string GetParameterValue(string paramName)
        {
            string result;

            switch(paramName)
            {
                case "GUNNAME":
                    result = _gunName;
                    break;

                case "ROUND":
                    result = _round.ToString();
                    break;

                case "VALUE":
                    result = _value.ToString();
                    break;

                case "STATIC":
                    result = _staticString;
                    break;

                default:
                    // Unknown names return an empty string rather than null.
                    result = string.Empty;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Every call overwrites all four values, so omitted arguments reset gunName and
        /// staticString to empty and round to 0.
        /// </summary>
        public void SetParameters(int value, string gunName = "", int round = 0, string staticString = "")
        {
            _value = value;
            _round = round;
            _gunName = gunName;
            _staticString = staticString;
        }
    }
}
