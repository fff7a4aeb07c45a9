// Stand-in for I2.Loc.LocalizationParamsManager (I2 Localization): named values for the {[NAME]} parameters of the Localize components on its GameObject.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public class LocalizationParamsManager : MonoBehaviour
    {
        [Serializable]
        public struct ParamValue
        {
            public string Name;
            public string Value;
        }

        [SerializeField] public List<ParamValue> _Params = new List<ParamValue>();

        public string GetParameterValue(string ParamName)
        {
            foreach (var param in _Params)
            {
                if (param.Name == ParamName)
                {
                    return param.Value;
                }
            }

            return null;
        }

        public void SetParameterValue(string ParamName, string ParamValue, bool localize = true)
        {
            bool found = false;
            for (int i = 0; i < _Params.Count; i++)
            {
                if (_Params[i].Name == ParamName)
                {
                    _Params[i] = new ParamValue { Name = ParamName, Value = ParamValue };
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                _Params.Add(new ParamValue { Name = ParamName, Value = ParamValue });
            }

            if (localize)
            {
                OnLocalize();
            }
        }

        public void ClearParameters()
        {
            _Params.Clear();
        }

        public void OnLocalize()
        {
            foreach (var localize in GetComponents<Localize>())
            {
                localize.OnLocalize(true);
            }
        }
    }
}
