/// <summary>
/// Holds the sender, topic and content translation keys for one mail.
/// </summary>
public class EmailTranslationKeys
{
    public string From;
    public string Topic;
    public string Content;

    public EmailTranslationKeys(string from, string topic, string content, bool autoPrefix = true)
    {
        // By default each part gets its own mail prefix, so a single base key produces three
        // distinct translation keys.
        From = (autoPrefix ? TranslationKeys.MailSenderPrefix : "") + from;
        Topic = (autoPrefix ? TranslationKeys.MailTopicPrefix : "") + topic;
        Content = (autoPrefix ? TranslationKeys.MailContentPrefix : "") + content;
    }

    /// <summary>
    /// Creates keys for from, topic and content using one single key straight from the translation file.
    /// </summary>
    /// <param name="fromTopicContentKey"></param>
    public EmailTranslationKeys(string fromTopicContentKey)
        : this(fromTopicContentKey, fromTopicContentKey, fromTopicContentKey) { }
}
