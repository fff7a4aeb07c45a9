/*
 * Copies a notification's translation key, flags and translation parameters into serializable
 * fields, with one SaveTranslationParameter for each parameter.
 */
using System;

namespace ExtraSaveType
{
    /// <summary>
    /// Save form of a NotificationInfo; NotificationInfo has the constructor that reads it back.
    /// </summary>
    [Serializable]
    public class SaveNotification
    {
        public string TranslationKey;
        public bool Important;
        public bool Closed;
        public SaveTranslationParameter[] TranslationParameters;

        public SaveNotification()
        {
        }

        public SaveNotification(NotificationInfo notification)
        {
            TranslationKey = notification.TranslationKey;
            Important = notification.Important;
            Closed = notification.Closed;

            // A null parameter array is saved as an empty array, so after this constructor
            // TranslationParameters is never null, and a notification without parameters saves
            // zero entries.
            var parameters = notification.Parameters ?? new TranslationParameter[0];
            TranslationParameters = new SaveTranslationParameter[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                TranslationParameters[i] = new SaveTranslationParameter(parameters[i]);
            }
        }
    }
}
