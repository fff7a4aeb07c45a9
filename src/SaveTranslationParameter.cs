using System;

namespace ExtraSaveType
{
    /// <summary>
    /// Save form of a TranslationParameter (which is not serializable): the same key and value.
    /// </summary>
    [Serializable]
    public class SaveTranslationParameter
    {
        public string Key;
        public string Value;

        public SaveTranslationParameter()
        {
        }

        public SaveTranslationParameter(TranslationParameter parameter)
        {
            Key = parameter.Key;
            Value = parameter.Value;
        }

        public TranslationParameter ToTranslationParameter => new TranslationParameter(Key, Value);
    }
}
