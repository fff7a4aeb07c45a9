/*
 * Carries a single Languages value in its one public field.
 */
using UnityEngine;

public class LanguageChangedEvent
{
   public Languages Language;
}
