/// <summary>
/// Describes an email to send and an answer to one. SendEmailEvent can be filled from
/// EmailTranslationKeys, which copies From into NameKey along with Topic and Content. It can also
/// be built empty and filled field by field. Both setters replace their parameter array rather than
/// appending; an empty call stores an empty array, and an unset array stays null. SurnameKey and
/// HumansKey start non-null, and Type starts as EmailType.Regular.
/// </summary>
public class SendEmailEvent
{
    public SendEmailEvent(EmailTranslationKeys emailTranslationKeys)
    {
        NameKey = emailTranslationKeys.From;
        Topic = emailTranslationKeys.Topic;
        Content = emailTranslationKeys.Content;
    }

    public SendEmailEvent()
    {
    }

    public void SetTopicParameters(params TranslationParameter[] parameters)
    {
        TopicParameters = parameters;
    }

    public void SetContentParameters(params TranslationParameter[] parameters)
    {
        ContentParameters = parameters;
    }

    public string NameKey;
    public string SurnameKey = "";
    public string HumansKey = "";
    public string Topic;
    public string Content;
    public TranslationParameter[] TopicParameters;
    public TranslationParameter[] ContentParameters;
    public EmailAnswer Answer;
    public EmailType Type = EmailType.Regular;

    public bool DoNotBlockAnswer = false;
}

public class AnswerEmailEvent
{
    public EmailAnswer Answer;
    public EmailAnswerTo AnswerTo;
}
