/*
 * Payloads for tutorial dialogs, player action reports and tutorial arrows.
 */
using System;
using UnityEngine;

public class CreateNotificationEvent
{
    public string TitleKey;
    public string NotificationKey;
    public Action PositiveAction;
    public Action NegativeAction; 

    /// <summary>
    /// Button labels default to the OK and NO keys from TranslationKeys; both Action callbacks stay
    /// null unless set, and PositiveAnswerOnly starts false.
    /// </summary>
    public string PositiveButtonKey = TranslationKeys.OK;
    public string NegativeButtonKey = TranslationKeys.NO;

    public bool PositiveAnswerOnly;
    public TranslationParameter[] NotificationTranslationParameters;
    public TranslationParameter[] TitleTranslationParameters;
}

public class PassActionEvent
{
    public PlayerAction Action;
    public GameObject Caller;
    public ItemID Id;
    /// <summary>
    /// Defaults to ItemType.Other rather than the enum's zero value.
    /// </summary>
    public ItemType ItemType = ItemType.Other;
}

public class ToggleTutorialArrowEvent
{
    public GameObject Target;
    public ItemID itemID;
    /// <summary>
    /// Show starts true, so an unset arrow event asks to show.
    /// </summary>
    public bool Show = true;
}

public class HideAllTutorialArrowsEvent { }

public class ToggleTutorialArrowTransparencyEvent
{
    public bool Transparent;
}
