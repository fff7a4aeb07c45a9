/*
 * Describes a possible reply to an email; EmailsDatabase saves the two enum fields as their names
 * and parses them back on load.
 */
using UnityEngine;

public class EmailAnswer
{
    public EmailAnswerType TypeOfAnswer;
    public EmailAnswerTo AnswerTo;
    public string Positive = "";
    public string Negative = "";
    public string HumanKey = "";
    public string HumanName = "";
    public string HumanDomain = "";
}
